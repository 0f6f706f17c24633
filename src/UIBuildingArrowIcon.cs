/*
 * Shows an arrow icon over a building and steps through a row of images. Attaching to a new
 * building activates the icon, restarts its timer and targets the building's attach point, or its
 * BoxCollider centre when that point is missing.
 */
using UnityEngine;

public class UIBuildingArrowIcon : UIMapAttachedElement
{
	[SerializeField]
	private GameObject[] _images;

	[SerializeField]
	private float _stageDuaration;

	private float _startTime;

	private CustomizeInteract _buidlingInteract;

	public void AttachToBuildingInteract(CustomizeInteract buildingInteract)
	{
		// Attaching to the building already held does nothing, so the animation timer is not
		// restarted.
		if (!(_buidlingInteract == buildingInteract))
		{
			gameObject.SetActive(true);
			_startTime = Time.time;
			_buidlingInteract = buildingInteract;
			Transform arrowIconAttachPoint = _buidlingInteract.arrowIconAttachPoint;
			if (arrowIconAttachPoint != null)
			{
				SetTarget(_buidlingInteract.arrowIconAttachPoint);
			}
			else
			{
				SetTarget(_buidlingInteract.transform, _buidlingInteract.GetComponent<BoxCollider>().center);
			}
			UpdateState();
		}
	}

	public void DetachIcon()
	{
		gameObject.SetActive(false);
		_buidlingInteract = null;
	}

	protected override void UpdateState()
	{
		base.UpdateState();
		float elapsed = Time.time - _startTime;
		float stage = elapsed / _stageDuaration;
		// Example: 3 images, stage duration 0.5 and 1.2 seconds elapsed give stage 2.4, floor 2,
		// modulo 4 = 2, so the first two images show; stage 3 shows all three, and stage 4 hides
		// all and starts over.
		int activeCount = Mathf.FloorToInt(stage) % (_images.Length + 1);
		for (int i = 0; i < _images.Length; i++)
		{
			_images[i].gameObject.SetActive(i < activeCount);
		}
	}
}
