using UnityEngine;
using static LocalNotification;

/// <summary>
/// Modifiers must sit on an object that also has a BuildingInteract component.
/// </summary>
[RequireComponent(typeof(BuildingInteract))]
public abstract class BaseBuildingInteractModifier: MonoBehaviour
{
	/// <summary>
	/// Called when the building is clicked
	/// </summary>
	public abstract void StartInteract();
}
