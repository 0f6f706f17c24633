/*
 * Base for FUE steps built as graph nodes. Each subclass supplies a PlayAction coroutine, the
 * FUECondition that ends it and its step data. SetSceneBeforAction locks the board by turning off
 * every slot collider, hiding hints and disabling HUD buttons. SetSceneDefault undoes this: it
 * destroys the created additional items, then fades the popup and mask out over the given delay
 * before giving back input. ShowPopup, ShowMask and ShowAdditionalItems all work on the popup and
 * mask shared through FUEController.fueInProgress.
 */
using Assets.Scripts.Cutscene;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [System.Serializable]
    public abstract class FUEAction: Node
    {
        public abstract IEnumerator PlayAction();

        public abstract FUECondition GetActionFinishCondition();

        public abstract FUEBaseStepData GetActionData();

        /// <summary>
        /// Clones made by ShowAdditionalItems; SetSceneDefault destroys them.
        /// </summary>
        protected List<AdditionalItem> additionalItems = new List<AdditionalItem>();

        /// <summary>
        /// Walks every slot in FieldAssistant.main.allSlots, skipping destroyed slots and slots
        /// without a Collider2D, so the whole board's touch input is switched at once.
        /// </summary>
        protected virtual void SetAllColliders(bool state)
        {
            for (int i = 0; i < FieldAssistant.main.allSlots.Count; ++i)
            {
                var slot = FieldAssistant.main.allSlots[i];

                if (!slot)
                {
                    continue;
                } 

                Collider2D collider = slot.GetComponent<Collider2D>();

                if (!collider)
                {
                    continue;
                }

                collider.enabled = state;
            }
        }

        public virtual void SetSceneBeforAction()
        {
            SetAllColliders(false);
            SessionAssistant.main.showHint = false;
            HUDController.DisableButtons();
        }

        public virtual IEnumerator SetSceneDefault(float delay)
        {
            // Entries already destroyed compare as null and are removed, and i is stepped back so
            // the next element is not skipped; live items get DestroyItem but stay in the list
            // until ShowAdditionalItems clears it.
            for (int i = 0; i < additionalItems.Count; ++i)
            {
                if (additionalItems[i])
                {
                    additionalItems[i].DestroyItem();
                }
                else
                {
                    additionalItems.Remove(additionalItems[i]);
                    --i;
                }
            }

            HidePopup(delay);
            HideMask(delay);
            // Input comes back only after the popup and mask have had the delay to fade out.
            yield return new WaitForSeconds(delay);

            AnimationAssistant.main.SwapChecker = null;
            SessionAssistant.main.showHint = true;
            SetAllColliders(true);
            HUDController.EnableButtons();
        }

        protected virtual void ShowPopup(Vector2 showPos, Vector2 hidePos, string textKey)
        {
            var popup = FUEController.fueInProgress.popup;
            var tween = popup.tween;

            // A running tween is killed first so it does not fight the new show animation.
            if (tween.IsAnimationPlaying())
            {
                tween.DOKill();
            }

            popup.OpenWindow();
            popup.textPanel.SetAsLastSibling();
            // Resets the tween to a hidden state at hidePos, with showPos as fromPosition, before
            // ShowElement runs.
            tween.TargetElement.anchoredPosition = hidePos;
            tween.fromPosition = showPos;
            tween.toPosition = hidePos;
            tween.isElementShown = false;
            tween.ShowElement(UIAnimationMode.Default);
            popup.ShowTextBox(textKey);
        }

        /// <summary>
        /// Copies the mask properties onto the UIImageMaskController, starting at fromOpacity and
        /// fromScale, then tweens opacity and scale to their targets over duration, calling
        /// ApplyParams on every step. Slice is set straight from toScale and is not animated.
        /// Callers pass fromScale = scale * 2 and toScale = scale, so the mask shrinks from double
        /// size.
        /// </summary>
        protected virtual void ShowMask(FUEMaskProperties data, Vector2 position, float fromOpacity = 0, float toOpacity = 1, float fromScale = 0, float toScale = 1, float duration = 1)
        {
            var mask = FUEController.fueInProgress.mask.GetComponent<UIImageMaskController>();

            mask.isOn = data.isOn;
            mask.ApplyOnAwake = data.applyOnAWake;
            mask.texture = data.texture;
            mask.position = position;
            mask.scale = fromScale * Vector2.one;
            mask.slice =  data.slice * toScale;
            mask.pivot = data.pivot;
            mask.size = data.size;
            mask.flipXY = data.flipXY;
            mask.mirrorX = data.mirrorX;
            mask.mirrorY = data.mirrorY;
            mask.opacity = fromOpacity;
            mask.additive = data.additive;

            mask.ApplyParams();

            // A tween is started only when start and end differ.
            if (fromOpacity != toOpacity)
            {
                DOTween.To(() => mask.opacity, x => { mask.opacity = x; mask.ApplyParams(); }, toOpacity, duration);
            }

            if (fromScale != toScale)
            {
                // Writing x to both axes keeps the scale uniform.
                DOTween.To(() => mask.scale.x, x => { mask.scale.x = mask.scale.y = x; mask.ApplyParams(); }, toScale, duration);
            }
        }

        protected virtual void HidePopup(float delay)
        {
            var popup = FUEController.fueInProgress.popup;

            popup.tween.HideElement(UIAnimationMode.Default);
            // CloseWindow is invoked by name after delay so the hide animation can play first.
            popup.Invoke("CloseWindow", delay);
        }

        protected virtual void HideMask(float delay)
        {
            var mask = FUEController.fueInProgress.mask.GetComponent<UIImageMaskController>();

            // Only opacity is faded, to zero over delay; scale and the other mask fields keep
            // their values.
            DOTween.To(() => mask.opacity, x => { mask.opacity = x; mask.ApplyParams(); }, 0, delay);
        }

        protected virtual void ShowAdditionalItems()
        {
            // Only step data of type FUEWithAdditionalItemsStepData creates items; for other data
            // the list is left untouched.
            var data = GetActionData();

            if (data is FUEWithAdditionalItemsStepData)
            {
                FUEWithAdditionalItemsStepData actionData = data as FUEWithAdditionalItemsStepData;
                additionalItems.Clear();

                if (actionData != null)
                {
                    for (int i = 0; i < actionData.additionalItems.Count; ++i)
                    {
                        AdditionalItem item = actionData.additionalItems[i];
                        additionalItems.Add(item.CreateItem());
                    }
                }
            }
        }
    }
}
