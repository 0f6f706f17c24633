using UnityEngine;

/// <summary>
/// A animation is any type of additional movement by the building when it is interacted with.
/// It's purely for entertainment value.
/// </summary>
public class BuildingAnimation : MonoBehaviour {
	/// <summary>
	/// Does nothing here; subclasses override it to react to a click.
	/// </summary>
	public virtual void AnimateClick()
	{
	}
}
