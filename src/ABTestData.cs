[System.Serializable]
public class ABTestData : BaseData
{
	/// <summary>
	/// Доступен в кнкретной группе пользователей
	/// </summary>
	public string groupId;
	/// <summary>
	/// level and variant keep their default of 0 until they are set.
	/// </summary>
	public int level;
	public int variant;
}
