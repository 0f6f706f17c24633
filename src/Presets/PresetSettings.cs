using System.Collections.Generic;
using UnityEngine;

namespace Presets
{
	/// <summary>
	/// Asset listing all available presets.
	/// </summary>
	[CreateAssetMenu(menuName = "Presets/Settings")]
	public class PresetSettings : ScriptableObject
	{
		public List<Preset> presets = new List<Preset>();
	}
}
