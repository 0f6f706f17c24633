/*
 * Moves a camera along an animation curve from a fixed start point toward whatever target each
 * Move call receives, timed from construction. It never asks to change the target, and it reports
 * motion until the camera controller says the target is reached.
 */
using DG.Tweening;
using UnityEngine;

public class AnimCurveCameraMovement : ICameraMovement 
{
    Vector2 _startPosition;
    AnimationCurve _curve;
    float _startTime;
    float _scale;

    public AnimCurveCameraMovement(Vector2 startPosition, AnimationCurve curve, float durationMultiplier = 1)
    {
        _startPosition = startPosition;
        _curve = curve;
        _startTime = Time.time;
        _scale = 1 / durationMultiplier;
    }

    public virtual Vector2 Move(Transform currentTransform, Vector2 targetPosition)
    {
        // Curve time runs from 0 to 1 over durationMultiplier seconds, so with 2 the curve is read
        // at 0.5 after 1 s; Vector2.Lerp clamps curve values outside 0–1.
        float f = _curve.Evaluate((Time.time - _startTime) * _scale);
        Vector2 newPosition = Vector2.Lerp(_startPosition, targetPosition, f);

        return newPosition;
    }

    public bool IsMoving(CameraController cameraController)
    {
        return !cameraController.IsTargetPositionAchieved();
    }

    public Vector2? ShouldUpdateTargetPosition(CameraController cameraController)
    {
        return null;
    }

    protected bool IsCurveEnded()
    {
        return (Time.time - _startTime) * _scale > 1;
    }
}
