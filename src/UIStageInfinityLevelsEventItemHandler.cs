/*
 * Shows the current stage number and advances the stage when the block's maximum level is reached.
 * On the first OnInit it caches the popup and event parts and applies the preset for the current
 * stage, cycling through the preset list. On update, reaching maxLevel with a preset manager runs
 * an animation that clears presets one by one, raises the stage, applies the next preset and
 * refreshes the popup; without one, the stage is raised and the popup refreshed at once.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class UIStageInfinityLevelsEventItemHandler : UIInfinityLevelsEventItemHandler
{
    public TMP_Text stageText;

    private const string STAGE_LOCALIZATION = "Infinitylevels.Stage";

    private UIInfinityLevelsPopup popup;

    private InfinityLevelEventPart levelPart;
    private InfinityLevelRewardPart rewardPart;

    public override void OnInit(InfinityLevelsEventItem item)
    {
        base.OnInit(item);

        // Checking popup makes the caching and the first preset happen once; UpdateProgress does
        // nothing until levelPart is cached here.
        if (!popup)
        {
            popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIInfinityLevelsPopup>("InfinityLevelsPopup");

            levelPart = item.GetPart<InfinityLevelEventPart>();
            rewardPart = item.GetPart<InfinityLevelRewardPart>();

            if (popup.presetManager)
            {
                var currentBlock = levelPart.GetBlock();
                // Stage modulo the preset count cycles the presets: stage 7 with 3 presets picks
                // index 1.
                popup.presetManager.SetPreset(currentBlock.stage % popup.presetManager.GetPresetSize());
            }
        }
    }

    public override void UpdateProgress(InfinityLevelsEventItem item)
    {
        if (levelPart)
        {
            var currentBlock = levelPart.GetBlock();

            if (stageText)
            {
                // The localized text is used as a format string, with the stage as argument {0}.
                stageText.text = string.Format(Language.Get(STAGE_LOCALIZATION, "Common"), currentBlock.stage);
            }

            if (currentBlock.currentLevel >= currentBlock.maxLevel)
            {
                if (popup.presetManager)
                {
                    StartCoroutine(AnimateIncreaseStage());
                }
                else
                {
                    levelPart.IncreaseStage();
                    // UpdateElements runs every handler's UpdateProgress again with the new stage.
                    popup.UpdateElements();
                }
            }
        }
    }

    private IEnumerator AnimateIncreaseStage()
    {
        // Every preset finishes clearing before the stage changes.
        yield return StartCoroutine(popup.presetManager.ClearStepByStepCoroutine());

        var block = levelPart.GetBlock();
        levelPart.IncreaseStage();

        // The next preset index uses the same stage modulo preset count as OnInit.
        popup.presetManager.SetPreset(block.stage % popup.presetManager.GetPresetSize());
        popup.UpdateElements();
    }
}
