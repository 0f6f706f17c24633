/*
 * Each frame, passes a RectTransform's screen position and radius to the target image's material
 * as circle parameters.
 */
using UnityEngine;
using UnityEngine.UI;

public class FUECircleMask : MonoBehaviour 
{
	public Image targetImage;
	public RectTransform circleRect;

	private Canvas _cachedCanvas;

	private void Start()
	{
		_cachedCanvas = MonoSingleton<UIMainController>.Instance.GetComponent<Canvas>();
	}

	private void Update()
	{
		var pivot  = RectTransformUtility.WorldToScreenPoint(null, circleRect.position);
		float x = pivot.x;
		float y = pivot.y;
		// Half the rect width in canvas units times scaleFactor gives screen pixels, e.g. width
		// 200 at 1.5 gives 150.
		float radius = circleRect.rect.width * _cachedCanvas.scaleFactor * 0.5f;

		targetImage.material.SetFloat("_CircleCenterX", x);
		targetImage.material.SetFloat("_CircleCenterY", y);
		targetImage.material.SetFloat("_CircleRadius", radius);
	}
}
