/*
 * Shows the current block's progress on a line. It refreshes the stage, raises currentLevel to
 * minLevel when it is below it, passes the current, min and max levels to the progress bar, and
 * labels the last level as maxLevel - 1.
 */
using TMPro;
using UnityEngine;

public class UILineInfinityLevelsEventItemHandler : UIInfinityLevelsEventItemHandler
{
    public TMP_Text lastLevelText;

    public UIInfinityProgressLine progressBar;

    public override void UpdateProgress(InfinityLevelsEventItem item)
    {
        var levelPart = item.GetPart<InfinityLevelEventPart>();

        if (levelPart)
        {
            levelPart.UpdateStage();
            var currentBlock = levelPart.GetBlock();

            if (currentBlock != null && currentBlock.currentLevel < currentBlock.minLevel)
            {
                currentBlock.currentLevel = currentBlock.minLevel;
            }

            if (progressBar)
            {
                progressBar.SetData(currentBlock.currentLevel, currentBlock.minLevel, currentBlock.maxLevel);
            }

            if (lastLevelText)
            {
                // Example: maxLevel 10 displays 9.
                lastLevelText.text = (currentBlock.maxLevel - 1).ToString();
            }
        }
    }
}
