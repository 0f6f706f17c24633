/*
 * Eases zoom toward the target by lerpValue × deltaTime of the remaining difference; a fraction of
 * 1 or more lands exactly on the target.
 */
using UnityEngine;

public class LerpCameraZoom : ICameraZoom 
{
    float _lerpValue;

    public LerpCameraZoom(float lerpValue)
    {
        _lerpValue = lerpValue;
    }

    public float Zoom(float currentZoom, float targetZoom)
    {
        return Mathf.Lerp(currentZoom, targetZoom, _lerpValue * Time.deltaTime);
    }
}
