/*
 * Smart building that skips skin updates when the requested skin is already shown, except for free
 * customization. Before switching it completes any running child-item tweens so a new transition
 * starts from their end state. Every component gets an animated SetSkin call, state sub-objects
 * are synced for the target, transitions and icons are refreshed, and the new name is stored as
 * lastSkinName.
 */
using DG.Tweening;
using UnityEngine;

public class BuildingSmartCustomizableGameObject : BuildingSmartGameObject
{
    /// <summary>
    /// Name of the skin applied by the previous update; empty until the first one.
    /// </summary>
    public string lastSkinName = string.Empty;

    public override void UpdateSkin(string skinName, BuildingTransitionType transitionType)
    {
        // Free customization always reapplies, even for the same skin.
        if (lastSkinName == skinName && transitionType != BuildingTransitionType.FreeCustomization)
        {
            return;
        }

        for (var i = 0; i < goTransitions.Length; i++)
        {
            var childItem = goTransitions[i];

            if (!childItem)
            {
                continue;
            }

            var buildingSkinChildItem = childItem.GetComponent<BuildingSkinChildItem>();
            if (buildingSkinChildItem && buildingSkinChildItem.tween != null &&
                buildingSkinChildItem.tween.IsPlaying())
            {
                // Jumping running tweens to their end keeps a half-finished transition from
                // overlapping the new one.
                buildingSkinChildItem.tween.Complete();
            }
        }

        for (var i = 0; i < buildingSkinComponents.Count; i++)
        {
            var skinComponent = buildingSkinComponents[i];

            if (skinComponent == null)
            {
                continue;
            }

            var isTarget = skinName.Equals(skinComponent.name);
            skinComponent.SetSkin(isTarget, transitionType);
            if (isTarget)
            {
                var skinObject = skinComponent.GetComponent<BuildingSkinGameObject>();
                if (skinObject != null)
                {
                    skinObject.UpdateByState(Parent.CurrentState);
                }
            }
            else if (skinComponent.name != lastSkinName)
            {
                skinComponent.gameObject.SetActive(isTarget);
            }
        }

        if (transitionType != BuildingTransitionType.FreeCustomization)
        {
            AnimateBuildingTransition(transitionType, Parent.CurrentState, skinName);
        }

        if (_showIcons)
        {
            UpdateIcon();
        }

        // Stored last, after all components have been updated.
        lastSkinName = skinName;
    }
}
