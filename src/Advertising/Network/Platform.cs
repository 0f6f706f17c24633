namespace Advertising.Network
{
    /// <summary>
    /// The platform id sent with the user status request (0 when the build is for neither store).
    /// </summary>
    public enum Platform
    {
        NONE = 0,
        Android = 1,
        Ios = 2
    }
}
