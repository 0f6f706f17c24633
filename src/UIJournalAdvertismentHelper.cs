/*
 * A journal helper that shows itself only while its ad placement is ready, placed at a set sibling
 * index or last. Play shows the ad, hides the helper and closes the journal window.
 */
using Ads;
using UnityEngine;

public class UIJournalAdvertismentHelper : UIBaseJournalHelper
{
    [SerializeField] protected string placement;
    public int siblingIndex = -1;

    public override void Close()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }

    public override void Open()
    {
        // A value of -1 means no fixed index, so the helper moves to the end of its parent's
        // children and draws on top.
        if (siblingIndex != -1)
        {
            gameObject.transform.SetSiblingIndex(siblingIndex);
        }
        else
        {
            gameObject.transform.SetAsLastSibling();
        }
        
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    public override void UpdateConditions()
    {
        // The placement must pass both IsUnitReady and IsReady.
        if (AdvertisementManager.Instance.IsUnitReady(placement) && AdvertisementManager.Instance.IsReady(placement))
        {
            Open();
        }
        else
        {
            Close();
        }
    }

    public override void UpdateHelper()
    {
        UpdateConditions();
    }

    public void OnPlay()
    {
        AdvertisementManager.Instance.Show(placement);
        Close();
        journalWindow.CloseWindow();
    }
}
