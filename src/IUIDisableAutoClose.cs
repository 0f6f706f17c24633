/// <summary>
/// Marks a window that UIMainController.AutoCloseAllWindow leaves open (the main overlay, the
/// loading screen).
/// </summary>
public interface IUIDisableAutoClose
{
}
