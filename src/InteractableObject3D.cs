/*
 * Interactable whose pointer target is a required BoxCollider. Awake caches the collider unless
 * one is already assigned and makes it a trigger, and EnableInteract and DisableInteract switch it
 * on or off.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(BoxCollider))]
public class InteractableObject3D : BaseInteractableGameobject
{
	protected void Awake()
	{
		if (!this._cachedCollider)
		{
			this._cachedCollider = base.GetComponent<BoxCollider>();
		}
		this._cachedCollider.isTrigger = true;
	}

	public override void EnableInteract()
	{
		// This is a no-op when no collider is cached.
		if (this._cachedCollider)
		{
			this._cachedCollider.enabled = true;
		}
	}

	public override void DisableInteract()
	{
		if (this._cachedCollider)
		{
			this._cachedCollider.enabled = false;
		}
	}

	/// <summary>
	/// Editor Reset hook that fills the field when the component is added or reset.
	/// </summary>
	private void Reset()
	{
		if (!this._cachedCollider)
		{
			this._cachedCollider = base.GetComponent<BoxCollider>();
		}
	}

	public BoxCollider _cachedCollider;
}
