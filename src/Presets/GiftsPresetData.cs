/*
 * Preset asset listing gift entries. On enable it clones each one into a separate list that
 * GiftItems returns, so runtime changes leave the serialized entries untouched.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Presets
{
	[CreateAssetMenu(menuName = "Presets/GiftsPreset")]
	public class GiftsPresetData : PresetData
	{
		[SerializeField] private List<GiftObjectData> giftItems = new List<GiftObjectData>();
		public List<GiftObjectData> GiftItems => m_GiftItems;

		[System.NonSerialized] private List<GiftObjectData> m_GiftItems;

		private void OnEnable()
		{
			m_GiftItems = new List<GiftObjectData>();
			for (int i = 0; i < giftItems.Count; i++)
			{
				var item = giftItems[i];
				var newItem = (GiftObjectData)item.Clone();
				m_GiftItems.Add(newItem);
			}
		}
	}
}
