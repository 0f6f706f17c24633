/*
 * Zooms along an animation curve from the zoom captured at construction toward the target passed
 * in each call, ignoring the current zoom; curve time is elapsed seconds divided by
 * durationMultiplier, and Mathf.Lerp clamps the curve value to 0–1.
 */
using UnityEngine;

public class AnimCurveCameraZoom : ICameraZoom
{
    float _startValue;
    float _scale;
    AnimationCurve _curve;
    float _startTime;

    public AnimCurveCameraZoom(float startValue, AnimationCurve curve, float durationMultiplier = 1)
    {
        _startValue = startValue;
        _curve = curve;
        _startTime = Time.time;
        _scale = 1 / durationMultiplier;
    }

    public float Zoom(float currentZoom, float targetZoom)
    {
        float f = _curve.Evaluate((Time.time - _startTime) * _scale);
        float newZoom = Mathf.Lerp(_startValue, targetZoom, f);

        return newZoom;
    }
}
