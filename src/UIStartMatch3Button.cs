/*
 * Starts the first configured match-3 mode that still has levels left. If none remains, it falls
 * back to an active infinity event when allowed, and otherwise opens the max-level popup. Entries
 * are checked in array order, so their order sets priority.
 */
using System;
using Match3Engine;
using UnityEngine;

public class UIStartMatch3Button : MonoBehaviour
{
    public Match3Type[] match3Types;
    public bool infinity;
    public bool onlyForEmptyQuenue;

    /// <summary>
    /// This nested struct shares the engine enum's name, so the engine type is written fully
    /// qualified inside this class.
    /// </summary>
    [Serializable]
    public struct Match3Type
    {
        public Match3Engine.Match3Type type;
        public string key;
    }

    public void OnButtonClick()
    {
        // With onlyForEmptyQuenue set, clicks are ignored while any window is queued.
        if (onlyForEmptyQuenue && !UIMainController.Instance.IsEmptyQuenue()) return;

        for (int i = 0; i < match3Types.Length; i++)
        {
            Match3Engine.Match3Type type = match3Types[i].type;
            string key = match3Types[i].key;
            int match3Level = GameController.Instance.GetMatch3Level(key, type);
            int maxMatch3Level = ResourceManager.GetGameSettings().GetMaxMatch3Level(type, key);
            // The first entry below its maximum wins. For example, A at 10 of 10 is skipped and B
            // at 3 of 8 starts. A maximum of 0 never starts.
            if (match3Level < maxMatch3Level && maxMatch3Level > 0)
            {
                UIGameWindow window = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
                window.OnStartMatch3ButtonClick(type, key);
                return;
            }
        }

        if (infinity && TryStartInfinity()) return;

        UIMaxMatch3LevelPopup maxMatch3LevelPopup =
            UIMainController.Instance.GetWindow<UIMaxMatch3LevelPopup>("MaxMatch3LevelPopup");
        maxMatch3LevelPopup.OpenPopup(UIMaxMatch3LevelPopup.BlockProgressType.Level, x =>
        {
        });
    }

    public bool TryStartInfinity()
    {
        // Uses the first started infinity-levels event; the Unity bool check treats a null result
        // as false.
        var calendar = GameController.Instance.EventController.GetEvents<InfinityLevelsEventItem>().Find(x => x.IsStarted());
        if (calendar)
        {
            calendar.ShowPopup();
            return true;
        }

        return false;
    }
}
