/// <summary>
/// Match-3 event system handler that receives ShowHUD requests.
/// </summary>
public interface IHudEventHandler : Match3Engine.Core.EventSystem.IEventHandler
{
    void ShowHUD();
}
