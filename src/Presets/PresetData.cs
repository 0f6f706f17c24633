using UnityEngine;
using UnityEngine.UI;

namespace Presets
{
	/// <summary>
	/// Base type for preset assets, identified by id.
	/// </summary>
	public abstract class PresetData : ScriptableObject
	{
		public int id;
	}
}
