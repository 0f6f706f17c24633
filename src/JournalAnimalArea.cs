/*
 * Serializable journal area entry. The Id set in the asset selects localized texts from the
 * Journal category, while the unlock and level fields are runtime-only and are not serialized.
 */
using System;

[Serializable]
public class JournalAnimalArea
{
	public string LocalizedName
	{
		get
		{
			// Example: an Id of Forest looks up AnimalArea.Forest.Name.
			return Language.Get(string.Format("AnimalArea.{0}.Name", this.Id), "Journal");
		}
	}

	public string UnavailableName
	{
		get
		{
			return Language.Get("AnimalArea.Unavailable.Name", "Journal");
		}
	}

	public string LocalizedDescription
	{
		get
		{
			return Language.Get(string.Format("AnimalArea.{0}.Desc", this.Id), "Journal");
		}
	}

	public string Id;

	[NonSerialized]
	public bool Unlocked;

	[NonSerialized]
	public int MaxLevels;

	[NonSerialized]
	public int CurrentLevel;
}
