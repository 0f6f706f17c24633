/*
 * Pins a UI element over a world position. Every LateUpdate the target's position plus offset is
 * projected through the main camera and rescaled into the parent rect, then optionally clamped
 * inside a border rect.
 */
using UnityEngine;

public class UIMapAttachedElement : MonoBehaviour
{
	public RectTransform parentRectTransform;

	public RectTransform bordersRectTransform;

	public RectTransform elementRectTransform;

	public bool useBordersRect;

	public CameraController _cachedCameraController;

	private Transform _targetTransform;

	private Vector3 _offset;

	private void Awake()
	{
		_cachedCameraController = CameraController.Instance;
	}

	public void SetTarget(Transform targetTransform, Vector3 offset = default (Vector3))
	{
		_targetTransform = targetTransform;
		_offset = offset;
	}

	protected Vector3 GetMapPosition()
	{
		// Without a target, the offset alone is used as the world position.
		return (!(_targetTransform == null)) ? (_targetTransform.position + _offset) : _offset;
	}

	protected virtual void UpdateState()
	{
		UpdatePosition();
	}

	private void UpdatePosition()
	{
		if (CameraController.Instance == null)
		{
			return;
		}
		if (!_cachedCameraController)
		{
			_cachedCameraController = CameraController.Instance;
		}
		RectTransform rectTransform = base.transform as RectTransform;
		Vector3 vector = _cachedCameraController.MainCamera.WorldToScreenPoint(GetMapPosition());
		Rect rect = parentRectTransform.rect;
		// Screen pixels are scaled to parent-rect units, e.g. screen x 1000 of 2000 in a rect 1080
		// wide gives 540.
		rectTransform.anchoredPosition = new Vector2(rect.width * vector.x / Screen.width, rect.height * vector.y / Screen.height);
		if (!useBordersRect)
		{
			return;
		}
		Rect bordersRect = bordersRectTransform.rect;
		Rect elementRect = elementRectTransform.rect;
		// The x range runs from the border's left offset to where the element's right edge would
		// meet the border's far side.
		float x = Mathf.Clamp(rectTransform.anchoredPosition.x, bordersRectTransform.offsetMin.x, bordersRect.width + bordersRectTransform.offsetMax.x - elementRect.width);
		float y = Mathf.Clamp(rectTransform.anchoredPosition.y, bordersRectTransform.offsetMin.y, bordersRect.height - bordersRectTransform.offsetMax.y - elementRect.height);
		rectTransform.anchoredPosition = new Vector2(x, y);
	}

	public virtual void LateUpdate()
	{
		UpdateState();
	}
}
