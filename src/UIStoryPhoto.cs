/*
 * Shows one story photo. When the photo is unlocked, the element loads and shows its sprite and
 * hides the lock overlay. When it is locked, the image is hidden and the overlay is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Object = UnityEngine.Object;

public class UIStoryPhoto : UIObject<StoryPhoto>
{
    public Image photoImage;
    public TMP_Text textElement;
    public GameObject goLocked;

    protected override void OnOriginSet()
    {
        UpdateImage();
    }

    public void UpdateImage()
    {
        if (Origin.Unlocked)
        {
            photoImage.enabled = true;
            photoImage.sprite = AssetBundlesLoader.Instance.GetResourceAsset<Sprite>("commonresources", "StoryPhotos", Origin.SpriteName, "png", true);
            goLocked.SetActive(false);            
        }
        else
        {
            // Disabling the Image hides any sprite left over from an earlier unlocked state.
            photoImage.enabled = false;
            goLocked.SetActive(true);
        }
        // The caption element is optional, and it is set whether or not the photo is unlocked.
        if (textElement != null)
        {
            textElement.text = Language.Get(Origin.TextKey, "Journal");
        }
    }
}
