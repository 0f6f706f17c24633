/// <summary>
/// Shows the level popup only when the current level passes the highest level shown since the last
/// start.
/// </summary>
public class PrizeRushLevelEventPart : LevelEventPart
{
	private int _lastLevelPopupSeen;

	public override void StartEvent()
	{
		_lastLevelPopupSeen = 0;
		base.StartEvent();
	}

	protected override void UpdateFromLevel(bool win)
	{
		int currentLevel = GetCurrentLevel();
		if (_lastLevelPopupSeen < currentLevel)
		{
			_lastLevelPopupSeen = currentLevel;
			base.UpdateFromLevel(win);
		}
	}
}
