/*
 * Toggles the particle effect on the main camera's ParticleTrigger and saves the on/off state in
 * PlayerPrefs under key. OnEnable restores the saved state when setOnEnable is set and a value
 * exists.
 */
using UnityEngine;

public class UISnowTrigger : MonoBehaviour
{
    public const string key = "nysnow";
    public bool setOnEnable;
    private ParticleTrigger trigger;

    private void OnEnable()
    {
        trigger = Camera.main.GetComponent<ParticleTrigger>();

        if (trigger && setOnEnable && PlayerPrefs.HasKey(key))
            trigger.Trigger(PlayerPrefs.GetInt(key) == 1);
    }

    public void OnPress(bool state)
    {
        if (trigger != null)
        {
            trigger.Trigger(state);
            PlayerPrefs.SetInt(key, (!state) ? 0 : 1);
        }
    }

    public void OnPress()
    {
        if (trigger != null)
            trigger.Trigger();
    }
}
