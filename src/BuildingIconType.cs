/// <summary>
/// The icon shown over a building: its building state, or a button it waits for.
/// </summary>
public enum BuildingIconType
{
    BuildingState,
    WaitingForButton
}
