namespace Assets.Scripts.Core
{
    /// <summary>
    /// Marker of a listener of the Assets.Scripts.Core event managers; listeners are found by the
    /// handler interfaces derived from it.
    /// </summary>
    public interface IEventHandler
    {
    }
}
