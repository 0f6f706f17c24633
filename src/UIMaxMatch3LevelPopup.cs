/*
 * Tells the player that progress is blocked, with text chosen by whether a level or a quest limit
 * was hit, and offers a jump to the InfinityLevels event.
 */
using System;
using TMPro;
using UnityEngine;

public class UIMaxMatch3LevelPopup : UIPopupWindow
{
    public enum BlockProgressType
    {
        Level,
        Quest
    }
    
    public TMP_Text mainLabel;

    public BlockProgressType blockType;

    
    public void OpenPopup(BlockProgressType blockType, Action<PopupCallbackParameters> callback = null)
    {
        // Stored before base.OpenPopup so OpenWindow, when it runs, reads the new type.
        this.blockType = blockType;
        base.OpenPopup(callback, false);
    }

    public override void OpenWindow()
    {
        base.OpenWindow();

        switch (blockType)
        {
            case BlockProgressType.Level:
                mainLabel.text = Language.Get("MaxMatch3LevelPopup.Text", "Common");
                break;
            case BlockProgressType.Quest:
                mainLabel.text = Language.Get("MaxMatch3QuestPopup.Text", "Common");
                break;
        }
    }

    /// <summary>
    /// Takes a localization key and sets the text before opening, bypassing the blockType switch.
    /// </summary>
    public void OpenWindow(string text)
    {
        mainLabel.text = Language.Get(text, "Common");
        base.OpenWindow();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
    }
    
    public void OpenInfinityLevelsPopup()
    {
        InGameEvents.EventItem eventItem;
        // Does nothing if the event is missing or is not an InfinityLevelsEventItem.
        if (GameController.Instance.EventController.TryGetByKey("InfinityLevels", out eventItem))
        {
            InfinityLevelsEventItem infEvent = eventItem as InfinityLevelsEventItem;
            if (infEvent != null)
            {
                // Starts the event first when needed, then closes this popup and shows the event
                // popup.
                if (!infEvent.IsStarted())
                {
                    infEvent.StartEvent();
                }
                
                TryCloseWindowByEscapeButton();
                infEvent.ShowPopup();
            }
        }
    }
}
