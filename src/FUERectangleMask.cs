/*
 * Each frame, passes a RectTransform's screen-space center, width and height to the target image's
 * material as rectangle parameters.
 */
using UnityEngine;
using UnityEngine.UI;

public class FUERectangleMask : MonoBehaviour 
{
	public Image targetImage;
	public RectTransform rectangleRect;

	private Canvas _cachedCanvas;

	private void Start()
	{
		_cachedCanvas = MonoSingleton<UIMainController>.Instance.GetComponent<Canvas>();
	}

	private void Update()
	{
		// A null camera converts the world position the way a screen-space overlay canvas does.
		var pivot  = RectTransformUtility.WorldToScreenPoint(null, rectangleRect.position);
		float x = pivot.x;
		float y = pivot.y;
		float width;
        Rect rect = rectangleRect.rect;
		// Canvas-unit sizes times scaleFactor give pixels, e.g. 100 at scale 2 gives 200.
		width = rect.width * _cachedCanvas.scaleFactor;
		float height = rectangleRect.rect.height * _cachedCanvas.scaleFactor;

		targetImage.material.SetFloat("_RectangleCenterX", x);
		targetImage.material.SetFloat("_RectangleCenterY", y);
		targetImage.material.SetFloat("_RectangleWidth", width);
		targetImage.material.SetFloat("_RectangleHeight", height);
	}	
}
