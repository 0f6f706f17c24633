/*
 * Building whose skins are BuildingSkinComponent objects listed explicitly rather than bare
 * GameObjects, so each can animate its own show or hide. Skins are matched by component object
 * name. UpdateSkin uses the animated SetSkin path for normal transitions and the instant
 * ForceSetSkin path for free customization, then syncs state sub-objects, plays transition
 * animations and refreshes the icon.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Смарт конструкция. Собирает все компоненты.
/// Данный объект игнориниуется, если мы ходим обработать скин (скрыть / показать).
/// Мы должны явно вычленить сомпоненты, что бы взаимодействоать с ними (анимации).
/// </summary>
public class BuildingSmartGameObject : BuildingGameObject
{
    /// <summary>
    /// Null entries are skipped in both update methods.
    /// </summary>
    public List<BuildingSkinComponent> buildingSkinComponents;

    /// <summary>
    /// Instant switch only; unlike UpdateSkin it does not sync state sub-objects or refresh the
    /// icon.
    /// </summary>
    public override void ForceUpdateSkin(string skinName, BuildingTransitionType transitionType)
    {
        foreach (var buildingSkinComponent in buildingSkinComponents)
        {
            if (buildingSkinComponent == null)
            {
                continue;
            }
            var isTarget = skinName.Equals(buildingSkinComponent.name);
            buildingSkinComponent.ForceSetSkin(isTarget);
        }
    }

    public override void UpdateSkin(string skinName, BuildingTransitionType transitionType)
    {
        foreach (var buildingSkinComponent in buildingSkinComponents)
        {
            if (buildingSkinComponent == null)
            {
                continue;
            }
            
            var isTarget = skinName.Equals(buildingSkinComponent.name);
            // Free customization changes skins instantly; other transition types let components
            // animate.
            if (transitionType != BuildingTransitionType.FreeCustomization)
            {
                buildingSkinComponent.SetSkin(isTarget, transitionType);
            }
            else
            {
                buildingSkinComponent.ForceSetSkin(isTarget);    
            }
            
            if (isTarget)
            {
                var skinObject = buildingSkinComponent.GetComponent<BuildingSkinGameObject>();
                if (skinObject != null)
                {
                    skinObject.UpdateByState(Parent.CurrentState);
                }
            }
        }

        // Transition animations play after every component has been switched.
        if (transitionType != BuildingTransitionType.FreeCustomization)
        {
            AnimateBuildingTransition(transitionType, Parent.CurrentState, skinName);
        }

        if (_showIcons)
        {
            UpdateIcon();
        }
    }
}
