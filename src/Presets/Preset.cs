using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Presets
{
	/// <summary>
	/// A named set of preset data assets.
	/// </summary>
	[CreateAssetMenu(menuName = "Presets/Preset")]
	public class Preset : ScriptableObject
	{
		public List<PresetData> data = new List<PresetData>();
	}
}
