/// <summary>
/// The red-dot notification nodes of the UI.
/// </summary>
public static class UINotificationNames
{
	public enum Names
	{
		JournalNode,
		BusinessNode,
		AreasNode,
	}
}
