/// <summary>
/// Names of the windows the save-conflict flow opens (the same names as in UIConstants).
/// </summary>
public static class WindowNames
{
	public const string SavesResolverWindow = UIConstants.POPUP_SAVES_RESOLVER;

	public const string UpdatePopup = UIConstants.POPUP_UPDATE_GAME;
}
