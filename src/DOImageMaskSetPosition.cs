/*
 * Places a mask at a RectTransform's world position plus a fixed offset whenever SetPosition is
 * called.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class DOImageMaskSetPosition : MonoBehaviour 
{
	public UIImageMaskController mask;
	public RectTransform root;
	public Vector2 offset;

	public void SetPosition()
	{
		mask.position = (Vector2)root.position + offset;
	}
}
