/*
 * Curve-driven camera move from a fixed start toward the passed target, which also stays active
 * while the controller is zooming. While zooming, it asks the controller to use the fixed end
 * position as the target.
 */
using DG.Tweening;
using UnityEngine;

public class QuestCameraMovement : ICameraMovement 
{
    Vector2 _startPosition;
    Vector2 _endPosition;
    AnimationCurve _curve;
    float _startTime;
    float _scale;

    public QuestCameraMovement(Vector2 startPosition, Vector2 endPosition, AnimationCurve curve, float durationMultiplier = 1)
    {
        _startPosition = startPosition;
        _endPosition = endPosition;
        _curve = curve;
        _startTime = Time.time;
        _scale = 1 / durationMultiplier;
    }

    public Vector2 Move(Transform currentTransform, Vector2 targetPosition)
    {
        float f = _curve.Evaluate((Time.time - _startTime) * _scale);
        return Vector2.Lerp(_startPosition, targetPosition, f);
    }

    public virtual bool IsMoving(CameraController cameraController)
    {
        return cameraController.IsZooming || !cameraController.IsTargetPositionAchieved();
    }

    public Vector2? ShouldUpdateTargetPosition(CameraController cameraController)
    {
        if (cameraController.IsZooming)
            return _endPosition;

        return null;
    }
}
