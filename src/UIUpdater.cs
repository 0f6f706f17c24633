/*
 * Calls an action on a fixed interval while the component is enabled. StartUpdater arms it and
 * StopUpdater disables it and drops the action.
 */
using System;
using UnityEngine;

public class UIUpdater : MonoBehaviour
{
    private Action _updateAction;
    private float _startDelay;
    private float _delay;

    public void StartUpdater(Action updateAction, float delay = 1f)
    {
        _updateAction = updateAction;
        _startDelay = delay;
        // Starting at 0 makes the first Update fire right away. With a delay of 1, the action then
        // runs about once a second.
        _delay = 0f;
        enabled = true;
    }

    public void StopUpdater()
    {
        // Disabling first stops Update, so the action is not called after it is cleared.
        enabled = false;
        _updateAction = null;
    }

    void Update()
    {
        _delay -= Time.deltaTime;
        if (_delay < 0f)
        {
            _updateAction.SafeCall();
            _delay = _startDelay;
        }
    }
}
