/*
 * Sets a sprite on the required Image at native size. It then moves the rect so that the sprite's
 * pivot point sits on the anchor, axis by axis.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class UIImageWithAnchor : MonoBehaviour 
{
    [SerializeField] public bool ignoreX;
    [SerializeField] public bool ignoreY;

    public void SetSprite(Sprite sprite)
    {
		Image image = GetComponent<Image>();
		image.sprite = sprite;
		image.SetNativeSize();
        RectTransform rectTransform = transform as RectTransform;
        // Converts sprite pixels to UI units. If the reference is 100 and the sprite has 50 pixels
        // per unit, the multiplier is 2, so a pivot at 30 px shifts the rect by 60.
        float unitMultiplier = UIConstants.REFERENCE_PIXELS_PER_UNIT / sprite.pixelsPerUnit;
        // A negative scale flips the offset sign. An ignored axis keeps its current anchored
        // position.
        float pivotX = ignoreX ? rectTransform.anchoredPosition.x : -Mathf.Sign(rectTransform.localScale.x) * sprite.pivot.x * unitMultiplier;
        float pivotY = ignoreY ? rectTransform.anchoredPosition.y : -Mathf.Sign(rectTransform.localScale.y) * sprite.pivot.y * unitMultiplier;
        rectTransform.anchoredPosition = new Vector2(pivotX, pivotY);
    }
}
