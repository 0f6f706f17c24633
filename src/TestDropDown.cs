/*
 * Provides a simple panel that opens and closes by toggling its GameObject. It also fills that
 * panel with one cloned row per option string.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TestDropDown : MonoBehaviour
{
    public TMP_Text title;
    public Transform root;
    public TestElement template;

    public void Open()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}

public static class TestDropDownExtensions
{
    /// <summary>
    /// Appends rows and never clears old ones, so callers must clear the root before calling again.
    /// On click, the caption is set before the callback runs, so callbacks can read the chosen key
    /// from caption.text; the panel closes last.
    /// </summary>
    public static void SetOptions(this TestDropDown testDropDown, List<string> options, TMP_Text caption,
        UnityEngine.Events.UnityAction optionClickCallback = null)
    {
        for (int i = 0; i < options.Count; i++)
        {
            // Declared inside the loop so each click handler captures its own option text.
            string key = options[i];
            TestElement instance = testDropDown.InstantiateClone<TestElement>(testDropDown.template, testDropDown.root, Sibling.SetAsLastSibling);
            instance.key.text = key;
            instance.button.onClick.AddListener(() =>
            {
                caption.text = key;
                EventHelper.SafeCall(optionClickCallback);
                testDropDown.Close();
            });
            instance.gameObject.SetActive(true);
        }
    }
}
