/// <summary>
/// Game-level constants of the scene flow.
/// </summary>
public static class GameConstants
{
	/// <summary>
	/// The map scene the game starts in when the save names none.
	/// </summary>
	public const string MAIN_SCENE = "ZooScene";
}
