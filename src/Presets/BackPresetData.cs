/*
 * Preset asset holding one background sprite and a list of decor sprites. When enabled, it clones
 * them into non-serialized copies that the public properties return, so runtime changes touch the
 * copies and not the asset's serialized data. The properties are null until OnEnable has run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Presets
{
	[System.Serializable]
	[CreateAssetMenu(menuName = "Presets/BackPresetData")]
	public class BackPresetData : PresetData
	{
		[SerializeField] private SpriteObjectData back;
		public SpriteObjectData Back => m_Back;
		[SerializeField] private List<SpriteObjectData> decorItems = new List<SpriteObjectData>();
		public List<SpriteObjectData> DecorItems => m_DecorItems;

		[System.NonSerialized] private SpriteObjectData m_Back;
		[System.NonSerialized] private List<SpriteObjectData> m_DecorItems;

		private void OnEnable()
		{
			m_Back = (SpriteObjectData)back.Clone();

			m_DecorItems = new List<SpriteObjectData>();
			for (int i = 0; i < decorItems.Count; i++)
			{
				var item = decorItems[i];
				var newItem = (SpriteObjectData)item.Clone();
				m_DecorItems.Add(newItem);
			}
		}
	}
}
