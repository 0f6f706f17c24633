using System.Collections.Generic;

[System.Serializable]
public class ABTestEventData : BaseData
{
	public string id;
	/// <summary>
	/// Initialized so the list is never null when it is created in code.
	/// </summary>
	public List<string> ids = new List<string>();
}
