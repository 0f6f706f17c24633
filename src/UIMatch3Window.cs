/*
 * Handles the Escape key in the match-3 window. Quitting only happens while the level is playing
 * and not finished, and while the HUD quit button is interactable. Once a move has been made the
 * quit goes through the task logic; otherwise it quits directly while the field is shown.
 */
using Match3Engine.Core.EventSystem;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using Match3Engine;
using TaskLogic = Match3Engine.ICoreTaskLogic;

public class UIMatch3Window : UIBaseWindow
{
    public override void TryCloseWindowByEscapeButton()
    {
        // When showHint is false, Escape does nothing at all.
        if (!SessionAssistant.main.showHint)
        {
            return;
        }

        if (!SessionAssistant.logic.IsFinished && SessionAssistant.IsPlaying && MonoSingleton<HUDController>.Instance.QuitButton.interactable)
        {
            if (SessionAssistant.logic.IsFirstMoveMaked)
            {
                // After the first move, the quit is routed to every ICoreTaskLogic listener rather
                // than exiting directly.
                EventManager.Notify<TaskLogic>(x => x.QuitLevel());
            }
            else if (MonoSingleton<FieldCamera>.Instance.IsFieldShown)
            {
                MonoSingleton<GameController>.Instance.QuitMatch3Level();
            }
        }
    }
}
