/*
 * Runs a tutorial as a coroutine. StartTutor fetches the FUE popup and its mask, then starts the
 * routine unless the tutorial is already saved as completed and is not set to repeat. The routine
 * waits until the field is shown and gives the UI camera the field camera's orthographic size. For
 * each action it then sets up the scene, logs a start event, plays the action, waits for its
 * finish condition, restores the scene and logs a finish event. It ends by saving completion and
 * restoring the camera size. The static fueInProgress points at the running controller. SceneSlot
 * caches a slot's positions and collider.
 */
using DG.Tweening;
using UnityEngine;
using Match3Engine.FUE;
using System.Collections;
using Assets.Scripts.Core;

namespace Match3Engine
{
    public class FUEController : MonoBehaviour
    {
        public const string PATH_TO_TUTORIAL_SETTINGS = "TutorialSettings";

        public TutorialStepIdSettings TutorialStepSettings {
            get {
                // Loaded through ResourceManager on every read, and TutorRoutine reads it twice
                // per step.
                return ResourceManager.GetResource<TutorialStepIdSettings>(PATH_TO_TUTORIAL_SETTINGS, string.Empty);
            }
        }

        /// <summary>
        /// Set to this controller while a tutorial runs; StartTutor and SaveTutor clear it.
        /// </summary>
        public static FUEController fueInProgress;

        string currentFUE;

        public UIMatch3FUEWindow popup;
        public UIFUEMaskController mask;

        public virtual void StartTutor(string currentFUE, FUEMechanic fueMechanic, bool shouldRepeatFUE)
        {
            popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIMatch3FUEWindow>("Match3FUE");
            if (popup)
            {
                mask = popup.mask;
            }

            // Cleared before the check, so a completed, non-repeating FUE leaves no controller
            // marked as in progress.
            fueInProgress = null;
            this.currentFUE = currentFUE;
            if (!MonoSingleton<StorageController>.Instance.data.fueData.IsFueCompleted(currentFUE) || shouldRepeatFUE) {
                fueInProgress = this;
                StartCoroutine(TutorRoutine(fueMechanic));
            }
        }

        IEnumerator TutorRoutine(FUEMechanic fueMechanic)
        {
            yield return new WaitUntil(() => MonoSingleton<FieldCamera>.Instance.IsFieldShown);

            // The UI camera's size is kept in f so it can be restored after the final action.
            float f = MonoSingleton<UIMainController>.Instance.Canvas.worldCamera.orthographicSize;
            MonoSingleton<UIMainController>.Instance.Canvas.worldCamera.orthographicSize = MonoSingleton<FieldCamera>.Instance.Camera.orthographicSize;

            yield return new WaitForEndOfFrame();

            for (int i = 0; i < fueMechanic.actions.Count; i++)
            {
                var action = fueMechanic.actions[i];
                action.SetSceneBeforAction();

                // Analytics are sent only up to maxLevel, and step numbers are 1-based: for FUE
                // "bombs" the first action logs "fue_bombs_step_1_start".
                if (LevelLoadController.CurrentLevel <= TutorialStepSettings.maxLevel)
                {
                    var key = $"fue_{currentFUE}_step_{i+1}_start";
                    MonoSingleton<AnalyticsController>.Instance.Call<ITutorialHandler>(x => x.TutorialSequence(key));
                }

                // Play FUE action
                yield return StartCoroutine(action.PlayAction());

                // Wait while player do action
                yield return StartCoroutine(action.GetActionFinishCondition().Wait());

                // Return back UI
                yield return StartCoroutine(action.SetSceneDefault(0.5f));

                if (LevelLoadController.CurrentLevel <= TutorialStepSettings.maxLevel)
                {
                    var key = $"fue_{currentFUE}_step_{i + 1}_finish";
                    MonoSingleton<AnalyticsController>.Instance.Call<ITutorialHandler>(x => x.TutorialSequence(key));
                }
            }

            // Reached only after every action has finished, and only then is completion saved and
            // the camera size restored.
            SaveTutor();
            MonoSingleton<UIMainController>.Instance.Canvas.worldCamera.orthographicSize = f;
        }

        /// <summary>
        /// Virtual, so subclasses can change how completion is recorded.
        /// </summary>
        protected virtual void SaveTutor()
        {
            MonoSingleton<StorageController>.Instance.data.fueData.SaveFue(currentFUE);
            fueInProgress = null;
        }
    }

    // Object for getting and caching properties of a slot
    public class SceneSlot
    {
        Slot slot;
        Vector3 slotScreenPosition;
        Vector3 slotPosition;
        Collider2D collider;

        public SceneSlot(Slot _slot) { slot = _slot; }
        public SceneSlot() { }

        public Slot Slot { get => slot; set => slot = value; }

        public Vector3 SlotScreenPosition
        {
            get
            {
                // When the slot is null or destroyed, the last cached value is returned, which is
                // zero if none was ever stored.
                if (slot)
                {
                    slotScreenPosition = FieldCamera.WorldToScreenPoint(slot.transform.position);
                }
                return slotScreenPosition;
            }
        }

        public Vector3 SlotPosition
        {
            get
            {
                if (slot)
                {
                    slotPosition = slot.transform.position;
                }
                return slotPosition;
            }
        }

        public Collider2D Collider { 
            get {
                // The collider is looked up once and then cached; the lookup repeats only while
                // the cache is empty.
                if (!collider && slot)
                {
                    collider = slot.GetComponent<Collider2D>();
                }
                return collider;
            } 
        }
    }

}
