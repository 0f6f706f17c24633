/*
 * Scene-side view of a building, driven by its Building parent. It switches which skin and
 * craft-stage GameObjects are active by matching their names, keeps the per-skin state sub-objects
 * in sync with the parent's state, and plays transition animations for non-free-customization
 * changes. When the building has an icon attach point it also adds or removes the status icon in
 * the game UI. Pointer press and click are forwarded to the parent; Parent must be set before the
 * skin or icon methods run, since they read Parent.CurrentState.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class BuildingGameObject : MonoBehaviour
{
    public string buildingName;

    /// <summary>
    /// Skin objects are selected by GameObject name; exactly one name match is shown and every
    /// other entry is hidden.
    /// </summary>
    public GameObject[] buildingSkins;
    public GameObject[] buildingCraftStages;

    public Transform iconAttachPoint;
    /// <summary>
    /// Objects whose BuildingTransitionAnimation components are asked to play when a skin changes.
    /// </summary>
    public GameObject[] goTransitions;

    public BuildingInteract buildingInteract;
    /// <summary>
    /// Cached when Parent is assigned; assigning iconAttachPoint later does not update it.
    /// </summary>
    protected bool _showIcons = false;
    
    #region PROPERTIES

    /// <summary>
    /// Parent
    /// </summary>
    private Building _parent;

    public Building Parent
    {
        get { return _parent; }
        set
        {
            _parent = value;
            // Icons are only handled for buildings that have an attach point to place them on.
            _showIcons = GetIconAttachPoint() != null;
        }
    }
    /// <summary>
    /// Looks the container up through the "GameUI" window on every access.
    /// </summary>
    public UIBuildingIconsContainer IconsContainer
    {
        get { return MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI").iconsContainer; }
    }

    public Transform GetIconAttachPoint()
    {
        return iconAttachPoint;
    }
    #endregion
    
    #region CAMERA

    public void AimCamera()
    {
        CameraController cameraController = CameraController.Instance;
        // Without an attach point there is no target position, so the camera is left where it is
        // and an error is logged.
        if (GetIconAttachPoint() == null)
        {
            Debug.LogErrorFormat("IconAttachPoint is null in building object: {0}", buildingName);
            return;
        }
        cameraController.MoveCameraByTargetPosition(GetIconAttachPoint().position, cameraController.defaultLerpValue, CameraController.CommandPriority.Default);
    }
    #endregion
    
    #region CLICK
    
    /// <summary>
    /// A press starts customization of the parent building; without a parent the press is ignored.
    /// </summary>
    public void OnBuildingPress(PointerEventData e)
    {
        if (Parent != null)
        {
            Parent.StartBuildingCustomize();
        }
    }

    public void OnBuildingClick(PointerEventData e)
    {
        if (Parent != null)
        {
            Parent.OnBuildingClick();
        }
    }
    #endregion

    #region SKINS
    
    /// <summary>
    /// Toggles skins and refreshes the icon only; unlike UpdateSkin it does not update state
    /// sub-objects or play transitions.
    /// </summary>
    public virtual void ForceUpdateSkin(string skinName, BuildingTransitionType transitionType)
    {
        foreach (var go in buildingSkins)
        {
            if (go == null)
            {
                continue;
            }
            // Name comparison is exact and case-sensitive; skinName must not be null.
            var isTarget = skinName.Equals(go.name);
            go.SetActive(isTarget);
        }
        if (_showIcons)
        {
            UpdateIcon();
        }
    }
    
    /// <summary>
    /// Shows the matching skin, syncs its state sub-objects with the parent's state, then plays
    /// transitions and refreshes the icon.
    /// </summary>
    public virtual void UpdateSkin(string skinName, BuildingTransitionType transitionType)
    {
        foreach (var go in buildingSkins)
        {
            if (go == null)
            {
                continue;
            }
            var isTarget = skinName.Equals(go.name);
            go.SetActive(isTarget);
            if (isTarget)
            {
                var skinObject = go.GetComponent<BuildingSkinGameObject>();
                if (skinObject != null)
                {
                    skinObject.UpdateByState(Parent.CurrentState);
                }
            }
        }
        // Free customization switches instantly, without transition animations.
        if (transitionType != BuildingTransitionType.FreeCustomization)
        {
            AnimateBuildingTransition(transitionType, Parent.CurrentState, skinName);
        }
        if (_showIcons)
        {
            UpdateIcon();
        }
    }
    
    /// <summary>
    /// Building and WaitingForButton states each get their own icon type; every other state removes
    /// the building's icon.
    /// </summary>
    public void UpdateIcon()
    {
        switch (Parent.CurrentState)
        {
            case Building.State.Building:
                IconsContainer.AddBuildingIcon(Parent, BuildingIconType.BuildingState);
                break;
            
            case Building.State.WaitingForButton:
                IconsContainer.AddBuildingIcon(Parent, BuildingIconType.WaitingForButton);
                break;
            
            default:
                IconsContainer.RemoveBuildingIcon(Parent);
                break;
        }
    }
    #endregion
    
    /// <summary>
    /// Same name-matching rule as the skins: only the craft stage named craftStageName stays
    /// active.
    /// </summary>
    public virtual void UpdateCraft(string craftStageName)
    {
        foreach (var go in buildingCraftStages)
        {
            if (go == null)
            {
                continue;
            }
            var isTarget = craftStageName.Equals(go.name);
            go.SetActive(isTarget);
        }
    }
    
    #region ANIMATION
    
    /// <summary>
    /// Each transition object may carry several animation components, and each one decides for
    /// itself from the transition type, new state and skin whether to play.
    /// </summary>
    protected void AnimateBuildingTransition(BuildingTransitionType transitionType, Building.State newState, string newSkin)
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.Log(string.Format("ANIMATE BUILDING TRANSITION {0} {1} {2} {3}", 
                buildingName,
                newState,
                newSkin,
                transitionType));
        }

        for (int i = 0; i < goTransitions.Length; i++)
        {
            if(goTransitions[i] == null)
            {
                continue;
            }
            var transitions = goTransitions[i].GetComponents<BuildingTransitionAnimation>();
            for (int j = 0; j < transitions.Length; j++)
            {
                if(transitions[j].ShouldPlay(transitionType, newState, newSkin))
                {
                    transitions[j].PlayAnimation();   
                }
            }   
        }
    }
    #endregion
}
