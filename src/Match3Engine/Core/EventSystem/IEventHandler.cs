namespace Match3Engine.Core.EventSystem
{
    /// <summary>
    /// Marker of a listener of the match-3 EventManager; listeners are found by the handler
    /// interfaces derived from it.
    /// </summary>
    public interface IEventHandler
    {
    }
}
