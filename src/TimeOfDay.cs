/// <summary>
/// Four times of day, with Day as the default zero value.
/// </summary>
public enum TimeOfDay
{
    Day,
    Night,
    Morning,
    Evening,
}
