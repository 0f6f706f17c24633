using System;

using UnityEngine;

/// <summary>
/// Used to animate the change in the state of the building
/// </summary>
public abstract class BuildingTransitionAnimation : MonoBehaviour
{
	public BuildingTransitionType targetType;
	public Building.State targetState;
	public string targetSkinName;
	public abstract void PlayAnimation();
	/// <summary>
	/// Checks if transition animation should be played
	/// </summary>
	/// <param name="type"></param>
	/// <param name="newState"></param>
	/// <param name="newSkinName"></param>
	/// <returns>Should play transition animation</returns>
	public virtual bool ShouldPlay(BuildingTransitionType type, Building.State newState, string newSkinName)
	{
		// Type and state must always match. An empty targetSkinName matches any skin; otherwise
		// the name must be equal.
		return this.targetType == type && this.targetState == newState && (this.targetSkinName == newSkinName || string.IsNullOrEmpty(this.targetSkinName)) && (string.IsNullOrEmpty(this.targetSkinName) || this.targetSkinName.Equals(newSkinName));
	}
}
