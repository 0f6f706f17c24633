/*
 * Preset asset for a button sprite, exposing a copy cloned on enable instead of the serialized
 * data.
 */
using UnityEngine;

namespace Presets
{
	[System.Serializable]
	[CreateAssetMenu(menuName = "Presets/ButtonPresetData")]
	public class ButtonPresetData : PresetData
	{
		[SerializeField] private SpriteObjectData data;
		public SpriteObjectData Data => m_Data;

		[System.NonSerialized] private SpriteObjectData m_Data;

		private void OnEnable()
		{
			m_Data = (SpriteObjectData)data.Clone();
		}
	}
}
