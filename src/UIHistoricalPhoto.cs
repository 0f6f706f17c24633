/*
 * Shows a historical photo in one of three states: a lock when no fragment is unlocked, the whole
 * image when all are, and otherwise only the unlocked fragments, placed through the fragments
 * container.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHistoricalPhoto : UIObject<HistoricalPhoto>
{
    public GameObject goLock;
    public Image imageUnlocked;
    public UIPhotoFragmentsContainer fragmentsContainer;

    public void UpdateImage()
    {
        // The locked check comes first, so a photo with no fragments shows the lock.
        if (Origin.IsAllFragmentsLocked())
        {
            goLock.SetActive(true);
            imageUnlocked.gameObject.SetActive(false);
            fragmentsContainer.elementsRoot.gameObject.SetActive(false);
        }
        else if(Origin.IsAllFragmentsUnlocked())
        {
            goLock.SetActive(false);
            imageUnlocked.gameObject.SetActive(true);
            // For Id "p1" the asset name is "p1/p1" inside "HistoricalPhotos".
            imageUnlocked.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "HistoricalPhotos", Origin.Id + "/" + Origin.Id, "png");
            fragmentsContainer.elementsRoot.gameObject.SetActive(false);
        }
        else
        {
            goLock.SetActive(false);
            imageUnlocked.gameObject.SetActive(false);
            fragmentsContainer.elementsRoot.gameObject.SetActive(true);
            fragmentsContainer.UpdateContainer(Origin.GetUnlockedFragments());
        }
    }
}
