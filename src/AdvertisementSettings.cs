/*
 * Asset holding per-type ad rules read by position: entry (int)PlayType gives that type's cooldown
 * time and the days required since first launch.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AdvertisementSettings", menuName = "Settings/Advertisement Settings")]
public class AdvertisementSettings : ScriptableObject
{
	[System.Serializable]
	public struct AdvertisementSettingsItem
	{
		public RewardType type;

		public int time;

		public int daysFromRegistraton;
	}

	public System.Collections.Generic.List<AdvertisementSettingsItem> advertisementSettings = new System.Collections.Generic.List<AdvertisementSettingsItem>();

	public AdvertisementSource Source
	{
		get
		{
			// Fixed value, so the manager always builds the IronSource source.
			return AdvertisementSource.Supersonic;
		}
	}

	public int GetDays(PlayType type)
	{
		return advertisementSettings[(int)type].daysFromRegistraton;
	}

	public int GetTime(PlayType type)
	{
		return advertisementSettings[(int)type].time;
	}
}
