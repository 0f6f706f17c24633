/*
 * Builds one load button per text asset in the Resources "Saves" folder. The buttons are built on
 * the first enable only, which avoids duplicate buttons when the panel is reopened.
 */
using UnityEngine;

public class TestLoadSave : MonoBehaviour
{
    public TestLoadSaveButton templateButton;
    private bool _isInitialize;

    public void OnEnable()
    {
        if (_isInitialize)
        {
            return;
        }

        var saves = Resources.LoadAll<TextAsset>("Saves");
        for (var i = 0; i < saves.Length; i++)
        {
            // Logs each save's index and name in load order.
            Debug.LogFormat("{0},{1}", i, saves[i].name);
            var button = this.InstantiateClone<TestLoadSaveButton>(templateButton);
            button.SetSave(saves[i]);
        }

        _isInitialize = true;
    }
}
