/// <summary>
/// Handler of GameController's state events; the arguments carry the event data (for a changed
/// value its old and new value).
/// </summary>
public delegate void GameEventDelegate<T>(T args) where T : GameEventArgs;
