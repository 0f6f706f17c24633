// ReSharper disable once CheckNamespace

public enum MovementType
{
    /// <summary>
    /// From is zero, so an unset MovementType field reads as From.
    /// </summary>
    From,
    To,
    fallFromSky
}
