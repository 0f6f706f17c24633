/*
 * Goal panel that lists level tasks and hides itself on the first tap or Escape. SetData replaces
 * the task rows with one TaskInfoTemplate instance per entry and re-arms the tap guard. Opening
 * plays a sound after a 0.2 s delay, and closing plays one immediately. The nested emotion
 * controller plays a character emotion chosen by chip id.
 */
using System;
using System.Collections.Generic;
using Match3Engine;
using UnityEngine;
using UnityEngine.UI;

public class UITaskPanelWindow : UIBaseWindow
{
    [Serializable]
    public class SpecialEmotionController
    {
        [Serializable]
        public class SpecialEmotion
        {
            [SerializeField]
            protected RandomGameObject emotionController;

            [SerializeField]
            protected List<int> conditionChipIDs = new List<int>();

            public bool CanDoEmotion(int id)
            {
                return conditionChipIDs.Contains(id);
            }

            public void DoEmotion(int id)
            {
                emotionController.SetRandom();
            }

            public void Hide()
            {
                emotionController.HideAll();
            }
        }

        [SerializeField]
        protected RandomGameObject defaultEmotion;

        [SerializeField]
        protected List<SpecialEmotion> specialEmotions = new List<SpecialEmotion>();

        /// <summary>
        /// Walks specialEmotions in order and stops at the first entry whose list holds id. Entries
        /// before the match are hidden, the default is hidden and the match plays, while later
        /// entries stay untouched. For example, with [A{1}, B{2}] and id 2, A is hidden and B
        /// plays. With id 5 both are hidden, and the default changes only when setDefault is true.
        /// </summary>
        public void DoEmotion(int id, bool setDefault = false)
        {
            for (int i = 0; i < specialEmotions.Count; i++)
            {
                var emotionInfo = specialEmotions[i];
                if (emotionInfo.CanDoEmotion(id))
                {
                    defaultEmotion.HideAll();
                    emotionInfo.DoEmotion(id);
                    return;
                }

                emotionInfo.Hide();
            }

            if (setDefault)
            {
                DoDefaultEmotion();
            }
        }

        public void DoDefaultEmotion()
        {
            // Clears any shown default variant before a new random one is chosen.
            defaultEmotion.HideAll();
            defaultEmotion.SetRandom();
        }
    }

    public Transform LevelTasks;

    public GameObject TaskInfoTemplate;

    /// <summary>
    /// Ensures HideTaskPanel is requested only once per SetData call.
    /// </summary>
    private bool isTapped;

    public float autoHideDelay = 4f;

    public void Clear()
    {
        foreach (Transform levelTask in LevelTasks)
        {
            // Unity defers Destroy to the end of the frame, so removing children while iterating
            // the transform is allowed.
            Destroy(levelTask.gameObject);
        }
    }

    public void SetData(Dictionary<string, KeyValuePair<int, int>> desc)
    {
        // A null description leaves the current rows and the tap flag unchanged.
        if (desc == null)
        {
            return;
        }
        isTapped = false;
        foreach (Transform levelTask in LevelTasks)
        {
            Destroy(levelTask.gameObject);
        }
        foreach (KeyValuePair<string, KeyValuePair<int, int>> item in desc)
        {
            GameObject obj = UnityEngine.Object.Instantiate(TaskInfoTemplate, LevelTasks, false);
            UICollectTaskInfo component = obj.GetComponent<UICollectTaskInfo>();
            // The inner pair's key selects the icon, and its value is the amount shown.
            component.SetIcon(item.Value.Key);
            component.SetData(item.Value.Value);
        }
    }

    public void OnTapAction()
    {
        if (!isTapped)
        {
            HUDController.HideTaskPanel();
            isTapped = true;
        }
    }

    public override void TryCloseWindowByEscapeButton()
    {
        if (!isTapped)
        {
            HUDController.HideTaskPanel();
            isTapped = true;
        }
    }

    public override void OpenWindow()
    {
        InvokeHelper.Invoke(PlayOpenSound, 0.2f, false);
        base.OpenWindow();
    }

    public override void CloseWindow()
    {
        AudioAssistant.Shot("Close_Ui_Goal_Panel");
        base.CloseWindow();
    }

    private void PlayOpenSound()
    {
        AudioAssistant.Shot("Open_Ui_Goal_Panel");
    }
}
