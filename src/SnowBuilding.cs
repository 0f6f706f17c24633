/*
 * Switches the main camera's particle trigger on while this object is enabled and off when it is
 * disabled.
 */
using UnityEngine;

public class SnowBuilding : MonoBehaviour
{
    ParticleTrigger trigger;

    private void OnEnable()
    {
        trigger = Camera.main.GetComponent<ParticleTrigger>();
        trigger.Trigger(true);
    }

    private void OnDisable()
    {
        trigger.Trigger(false);
    }
}
