/*
 * Edits a stored list of custom strings through a dropdown: every option shown is a saved string,
 * and clicking one deletes it. Add and remove both save storage and rebuild the list.
 */
using Assets.Scripts.Core;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class TestCustomDataDropdown : MonoBehaviour
{
    public TMP_Text lastSelected;
    public TestDropDown eventsDropDown;

    private void OnEnable()
    {
        UpdateOptions();
    }

    /// <summary>
    /// Destroys only active rows under the root, so inactive children are kept. It then lists the
    /// stored strings again; the click callback reads the caption, which SetOptions has already set
    /// to the clicked key.
    /// </summary>
    public void UpdateOptions()
    {
        foreach (Transform transform in eventsDropDown.root)
        {
            if (transform != null && transform.gameObject.activeSelf)
            {
                Destroy(transform.gameObject);
            }
        }

        eventsDropDown.SetOptions(StorageController.Instance.data.customData.s, lastSelected,
            () => { RemoveData(lastSelected.text); });
    }

    /// <summary>
    /// List.Remove drops only the first equal entry, so duplicates added through AddData need one
    /// click each.
    /// </summary>
    public void RemoveData(string data)
    {
        StorageController.Instance.data.customData.s.Remove(data);
        StorageController.Instance.SaveAll(false);
        UpdateOptions();
    }

    public void AddData(string data)
    {
        StorageController.Instance.data.customData.s.Add(data);
        StorageController.Instance.SaveAll(false);
        UpdateOptions();
    }
}
