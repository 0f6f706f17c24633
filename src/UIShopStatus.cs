/*
 * One status panel of a shop item; SetStatus activates it and records the status.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopStatus : MonoBehaviour
{
    public Transform position;
    public Shop.Status status;
    public Image back;

    Transform icon;

    public void SetStatus(Shop.Status status, Transform icon)
    {
        gameObject.SetActive(true);
        // The icon is cloned under position only on the first call; later calls keep that first
        // clone even if a different icon is passed.
        if (!this.icon)
            this.icon = this.InstantiateClone(icon, position, Sibling.SetAsLastSibling);
        this.status = status;
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    private void OnDisable()
    {
    }
}
