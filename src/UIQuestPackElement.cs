/*
 * Heading row for one quest pack. It shows the localized text for the key "Day.{pack}" from the
 * "Quests" category, or hides itself when the pack id is null or empty, and it rebuilds the text
 * on a language switch.
 */
using System;
using TMPro;
using UnityEngine;

public class UIQuestPackElement : MonoBehaviour, ILocalize
{
    public GameObject groupTitle;
    public TMP_Text groupTitleText;

    /// <summary>
    /// For example, pack "3" gives the key "Day.3".
    /// </summary>
    private const string GROUP_TEXT_FORMAT = "Day.{0}";
    private string _questPack;

    public void SetQuestGroup(string questPack)
    {
        _questPack = questPack;
        UpdateTexts();
    }

    public void UpdateTexts()
    {
        if (String.IsNullOrEmpty(_questPack))
        {
            // The activeSelf checks call SetActive only when the state actually changes.
            if (groupTitle.activeSelf)
            {
                groupTitle.gameObject.SetActive(false);
            }
        }
        else
        {
            groupTitleText.text = Language.Get(String.Format(GROUP_TEXT_FORMAT, _questPack), "Quests");
            if (!groupTitle.activeSelf)
            {
                groupTitle.gameObject.SetActive(true);
            }
        }
    }

    public void OnLanguageSwitch()
    {
        UpdateTexts();
    }
}
