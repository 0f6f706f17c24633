/*
 * Configures the popup's match-3 button for the current block. On init it makes a button click
 * also close the popup. On each update it raises currentLevel to minLevel, disables the button
 * once the block's maximum level is reached, and otherwise makes sure the last generated level
 * lies within the part's random range before pointing the button at it.
 */
using UnityEngine;

public class UIMatch3ButtonInfinityLevelsEventItemHandler : UIInfinityLevelsEventItemHandler
{
    public UIAdditionalWithCustomLevelMatch3Button match3Button;

    public override void OnInit(InfinityLevelsEventItem item)
    {
        base.OnInit(item);
        UIInfinityLevelsPopup popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIInfinityLevelsPopup>("InfinityLevelsPopup");
        // The listener is added on each OnInit call, and the popup calls OnInit only once per
        // instance.
        match3Button.button.onClick.AddListener(popup.CloseWindow);
    }

    public override void UpdateProgress(InfinityLevelsEventItem item)
    {
        var levelPart = item.GetPart<InfinityLevelEventPart>();

        if (levelPart)
        {
            var currentBlock = levelPart.GetBlock();

            if (currentBlock.currentLevel < currentBlock.minLevel)
            {
                currentBlock.currentLevel = currentBlock.minLevel;
            }

            // Example: with minLevel 1 and maxLevel 5, currentLevel 5 disables the button, while
            // currentLevel 0 is first raised to 1 and the button stays enabled.
            if (currentBlock.currentLevel >= currentBlock.maxLevel)
            {
                match3Button.button.interactable = false;
            }
            else
            {
                // Example: with a random range of 1 to 50, a last level of 60 causes the last
                // entry of randomGeneratedLevels, if any, to be removed and GenerateNewLevel to be
                // called.
                if (currentBlock.GetLastLevel() > levelPart.maxRandomLevel ||
                    currentBlock.GetLastLevel() < levelPart.minRandomLevel)
                {
                    if (currentBlock.randomGeneratedLevels.Count > 0) //generate new level because max > maxRandomLevel or min < minRandomLevel
                    {
                        currentBlock.randomGeneratedLevels.RemoveAt(currentBlock.randomGeneratedLevels.Count - 1);
                    }

                    levelPart.GenerateNewLevel();
                }

                // GetLastLevel is read again here, so the button gets any newly generated level.
                match3Button.SetButton(currentBlock.GetLastLevel(), currentBlock.currentLevel, currentBlock.blockType, currentBlock.blockKey);
                match3Button.button.interactable = true;
            }
        }
    }
}
