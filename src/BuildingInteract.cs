/*
 * Handles pointer input on a building: a click spawns a one-at-a-time particle effect, plays the
 * click animation, forwards the click to the target building and starts the optional interaction
 * modifier. Long presses only reach the base customization logic when no action sequence is
 * running and a target building is set. The effect is throttled by a flag that a coroutine resets
 * after the effect's duration.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.EventSystems;

/// <summary>
/// Класс описывающий взаимодействие с объектом
/// </summary>
public class BuildingInteract : CustomizeInteract
{
    public BuildingGameObject targetBuilding;
    public BuildingAnimation buildingAnimation;
    public BaseBuildingInteractModifier modifier;

    /// <summary>
    /// Particle prefab cloned on click; its main duration sets how long the throttle lasts.
    /// </summary>
    [SerializeField] private ParticleSystem goEffect;

    /// <summary>
    /// Spawn position for the clone, passed to Instantiate as a world position.
    /// </summary>
    [SerializeField, DropProperty(DropPropertyAttribute.Type.Position)]
    private Vector3 particlesAnchor;

    [SerializeField, DropProperty(DropPropertyAttribute.Type.Rotation)]
    private Vector3 particlesRotation;

    private GameObject clone;
    private float destroyTime;

    /// <summary>
    /// True when a new effect may be spawned; cleared while one is pending.
    /// </summary>
    private bool delayCreate = true;

    /// <summary>
    /// Взаимодействие с объектом
    /// </summary>
    public override void OnClick(PointerEventData eventData)
    {
        base.OnClick(eventData);

        // Effect first, then animation, building click and modifier, each only if its reference is
        // assigned.
        CreateEffect();

        if (buildingAnimation != null)
        {
            buildingAnimation.AnimateClick();
        }

        if (targetBuilding != null)
        {
            targetBuilding.OnBuildingClick(eventData);
        }

        if (modifier != null)
        {
            modifier.StartInteract();
        }
    }

    private void CreateEffect()
    {
        // Repeated clicks during the effect's duration do not spawn more clones.
        if (delayCreate && goEffect != null)
        {
            clone = Instantiate(goEffect.gameObject, particlesAnchor, Quaternion.Euler(particlesRotation));
            destroyTime = goEffect.main.duration;
            delayCreate = false;
            StartCoroutine(DelayEffect());
        }
    }

    /// <summary>
    /// Waits for the effect duration, then schedules the clone's destruction a further destroyTime
    /// later and re-enables spawning, so a new clone can appear while the previous one is still
    /// alive.
    /// </summary>
    private IEnumerator DelayEffect()
    {
        yield return new WaitForSeconds(destroyTime);
        Destroy(clone, destroyTime);
        delayCreate = true;
    }

    public override void OnPress(PointerEventData eventData, float pressDuration)
    {
        // Presses are ignored while an action sequence is running.
        if (MonoSingleton<ActionManager>.Instance.IsRunning)
        {
            return;
        }

        if (targetBuilding == null)
        {
            return;
        }

        base.OnPress(eventData, pressDuration);
    }

    public override void OnBreakPress(PointerEventData eventData)
    {
        base.OnBreakPress(eventData);

        if (targetBuilding == null)
        {
            return;
        }

        if (targetBuilding.Parent == null || !targetBuilding.Parent.IsCustomizable())
        {
            return;
        }
    }

    /// <summary>
    /// Assumes both targetBuilding and its Parent are set.
    /// </summary>
    public override void StartCustomize()
    {
        targetBuilding.Parent.StartBuildingCustomize();
    }
}
