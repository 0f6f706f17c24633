/*
 * Base for the scripted steps that steer the player on the match-3 board: each subclass runs
 * PlayAction as a coroutine and exposes its step data and the condition that ends it.
 * SetSceneBeforAction locks the scene by turning off every slot collider, the hint and the HUD
 * buttons, and SetSceneDefault turns them back on after fading out the popup and mask. ShowMask,
 * ShowPopup and their hide methods all drive the single popup and mask held by
 * FUEController.fueInProgress. additionalItems is refilled by ShowAdditionalItems and emptied by
 * SetSceneDefault, which destroys the live entries and drops null ones.
 */
namespace Match3Engine.FUE
{
    using Assets.Scripts.Cutscene;
    using DG.Tweening;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    [System.Serializable]
    public abstract class FUEAction : Node
    {

        public abstract IEnumerator PlayAction();

        public abstract FUECondition GetActionFinishCondition();

        public abstract FUEBaseStepData GetActionData();

        /// <summary>
        /// Items spawned for the current step; ShowAdditionalItems clears and refills this list,
        /// and SetSceneDefault destroys what is still alive in it.
        /// </summary>
        protected List<AdditionalItem> additionalItems = new List<AdditionalItem>();

        /// <summary>
        /// Sets the enabled flag on the Collider2D of every slot in FieldAssistant.main.allSlots,
        /// skipping null slots and slots without a collider.
        /// </summary>
        protected virtual void SetAllColliders(bool state)
        {
            for (int i = 0; i < FieldAssistant.main.allSlots.Count; i++)
            {
                Slot slot = FieldAssistant.main.allSlots[i];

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
            // Live items are destroyed in place, while null entries are removed and i is stepped
            // back so the element that shifts into index i is not skipped. Example: with [a, null,
            // b], the null at index 1 is removed, i drops to 0 and then rises to 1, so b is still
            // reached.
            for (int i = 0; i < additionalItems.Count; i++)
            {
                if (additionalItems[i])
                {
                    additionalItems[i].DestroyItem();
                }
                else
                {
                    additionalItems.Remove(additionalItems[i]);
                    i--;
                }
            }

            HidePopup(delay);

            HideMask(delay);

            // Colliders, hints and buttons come back only after the fade delay, so input stays
            // blocked while the popup and mask are still fading out.
            yield return new WaitForSeconds(delay);

            AnimationAssistant.main.SwapChecker = null;

            SessionAssistant.main.showHint = true;

            SetAllColliders(true);

            HUDController.EnableButtons();
        }

        /// <summary>
        /// Restarts the shared popup: a running tween is killed first so two animations do not
        /// fight over the element. The element is then placed at hidePos and marked hidden so that
        /// ShowElement plays its show animation with fromPosition showPos and toPosition hidePos,
        /// and only after that are the text and icons filled in.
        /// </summary>
        protected virtual void ShowPopup(Vector2 showPos, Vector2 hidePos, string textKey, List<GameObject> additionalIcons = null)
        {
            UIMatch3FUEWindow popup = FUEController.fueInProgress.popup;

            var tween = popup.tween;

            if (tween.IsAnimationPlaying())
            {
                tween.DOKill();
            }

            popup.OpenWindow();

            // Moving the text panel to the last sibling draws it above the popup's other children.
            popup.textPanel.SetAsLastSibling();

            tween.TargetElement.anchoredPosition = hidePos;

            tween.fromPosition = showPos;

            tween.toPosition = hidePos;

            tween.isElementShown = false;

            tween.ShowElement(UIAnimationMode.Default);

            popup.ShowTextBox(textKey);

            popup.ShowAdditionalIcons(additionalIcons);
        }

        /// <summary>
        /// Copies data into a new FUEMaskProperties so the position and scale edits below do not
        /// change the step's own data. A mask whose isOn is false returns before anything is shown.
        /// </summary>
        protected virtual void ShowMask(FUEMaskProperties data, Vector2 position, float fromOpacity = 0f, float toOpacity = 1f, float fromScale = 0f, float toScale = 1f, float duration = 1f)
        {
            var mask = FUEController.fueInProgress.mask;

            mask.maskProperties = new FUEMaskProperties(data);

            if (!mask.maskProperties.isOn)
            {
                return;
            }

            mask.maskProperties.position = position;

            mask.SetProperties();

            Color color = mask.innerImage.color;

            // Opacity is halved both when stored as alpha and when tweened, so a toOpacity of 1
            // ends at alpha 0.5. The inner and outer images always share one colour.
            color.a = fromOpacity / 2f;

            mask.innerImage.color = color;

            mask.outImage.color = color;

            if (fromOpacity != toOpacity)
            {
                DOTween.ToAlpha(() => mask.innerImage.color, x =>
                {
                    mask.innerImage.color = x;

                    mask.outImage.color = x;

                }, toOpacity / 2f, duration);
            }

            // A non-zero additionalScale multiplies the start scale by its x and the end scale by
            // its y. For example, fromScale 2 and toScale 1 with (1.5, 1.2) tween from 3 to 1.2.
            if (mask.maskProperties.additionalScale != Vector2.zero)
            {
                fromScale *= mask.maskProperties.additionalScale.x;

                toScale *= mask.maskProperties.additionalScale.y;
            }

            float scale = fromScale;

            // Scale is applied only inside the tween setter, so when the start and end scale are
            // equal the mask keeps the scale copied from data.
            if (fromScale != toScale)
            {
                DOTween.To(() => scale, x =>
                {
                    scale = x;

                    mask.maskProperties.scale.x = mask.maskProperties.scale.y = scale;
                    mask.SetProperties();
                }, toScale, duration);
            }
        }

        /// <summary>
        /// Starts the popup's hide animation at once but has Unity invoke CloseWindow only after
        /// delay seconds.
        /// </summary>
        protected virtual void HidePopup(float delay)
        {
            var popup = FUEController.fueInProgress.popup;

            popup.tween.HideElement(UIAnimationMode.Default);

            popup.Invoke("CloseWindow", delay);
        }

        /// <summary>
        /// Fades both mask images to alpha 0 over delay seconds, starting from the inner image's
        /// current colour.
        /// </summary>
        protected virtual void HideMask(float delay)
        {
            var mask = FUEController.fueInProgress.mask;

            DOTween.ToAlpha(() => mask.innerImage.color, x =>
            {
                mask.innerImage.color = x;
                mask.outImage.color = x;
            }, 0f, delay);
        }

        /// <summary>
        /// Builds extra items only when the step data is FUEWithAdditionalItemsStepData, creating
        /// each one under the popup root. Any other data type leaves the list unchanged.
        /// </summary>
        protected virtual void ShowAdditionalItems()
        {
            FUEBaseStepData data = GetActionData();

            if (data is FUEWithAdditionalItemsStepData)
            {
                FUEWithAdditionalItemsStepData itemData = data as FUEWithAdditionalItemsStepData;

                additionalItems.Clear();

                if(itemData != null)
                for (int i = 0; i < itemData.additionalItems.Count; i++)
                {
                    AdditionalItem item = itemData.additionalItems[i];

                    additionalItems.Add(item.CreateItem(FUEController.fueInProgress.popup.root));
                }
            }
        }
    }
}
