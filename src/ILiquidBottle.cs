/// <summary>
/// Bottle with a capacity, a reserve and a processing speed; callers reserve capacity and fill in
/// amounts, while read-only progress values and flags report filled, emptied and reserve states.
/// </summary>
public interface ILiquidBottle
{
    float ReservedCapacity { get; }
    float FillingProgress { get; }
    float FillingProgressLimit { get; }

    float Capacity { get; set; }

    bool Filled { get; }
    bool Emptied { get; }
    bool FullReserve { get; }
    bool EmptyReserve { get; }

    float ProccesSpeed { get; set; }

    void ReserveCapacity(float amount);

    void FillIn(float amount);
}
