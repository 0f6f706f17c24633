/*
 * Class-inspector popup that switches between a view-only state and an edit state. StartEdit
 * unblocks input and shows the expanded panel. EndEdit reverses this and raises onEndEdit only if
 * an edit was active. Tools reach it through GetInstance or the creator window.
 */
using ClassInspector;
using System;
using UnityEngine;

namespace Match3Engine.NewCreator
{
    public class InspectPopup : UIClassInspector
    {
        public UITweenMoveAnimation expandAnimation;
        public GameObject inputBlocker;
        public GameObject fieldBlocker;
        public Action onEndEdit;
        public bool SkipDefault { get => skipDefaultValues; set => skipDefaultValues = value; }
        public bool active { get; set; }

        public override void Awake()
        {
            base.Awake();
            // Starts hidden. Close also ends the edit, but nothing is raised here because active
            // is still false.
            Close();
        }

        public void Open()
        {
            gameObject.SetActive(true);
        }

        public void Close()
        {
            EndEdit();
            gameObject.SetActive(false);
            _target = null;
            _fields = null;
        }

        public void EndEdit()
        {
            inputBlocker.gameObject.SetActive(true);
            fieldBlocker.gameObject.SetActive(false);
            expandAnimation.HideElement(UIAnimationMode.Default);
            // The active flag is cleared after the callback, so a later EndEdit, such as the one
            // inside Close after an edit already ended, raises nothing.
            if (active)
            {
                onEndEdit?.Invoke();
            }
            active = false;
        }

        public void StartEdit()
        {
            inputBlocker.gameObject.SetActive(false);
            fieldBlocker.gameObject.SetActive(true);
            expandAnimation.ShowElement(UIAnimationMode.Default);
            Repaint();
            active = true;
        }

        /// <summary>
        /// Looks the popup up through the main UI controller on every call.
        /// </summary>
        public static InspectPopup GetInstance()
        {
            return MonoSingleton<UIMainController>.Instance.GetWindow<CreatorPopup>(CreatorPopup.NAME).inspectPopup;
        }
    }
}
