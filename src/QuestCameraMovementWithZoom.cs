/*
 * Drives both position and orthographic size for one camera move on a shared clock started at
 * construction. Position follows moveCurve from the start point to the target, and size follows
 * zoomCurve from the start size to the target plus a bump shaped by addZoomCurve and scaled by
 * travel distance. While the controller is zooming, movement stays active and is pinned to the end
 * point.
 */
using DG.Tweening;
using UnityEngine;

public class QuestCameraMovementWithZoom : ICameraMovement, ICameraZoom 
{
    Vector2 _startPosition;
    Vector2 _endPosition;
    AnimationCurve _moveCurve;
    float _startTime;
    float _scale;

    // Zoom params
    float _startOrthograpicSize;
    float _endOrthograpicSize;
    AnimationCurve _zoomCurve;
    AnimationCurve _addZoomCurve;
    float _distanceMultiplier;

    float distance;
    float factor;

    public QuestCameraMovementWithZoom(Vector2 startPosition, Vector2 endPosition, AnimationCurve moveCurve, 
        float startOrthograpicSize, float endOrthograpicSize, AnimationCurve zoomCurve, AnimationCurve addZoomCurve, float maxOrthograpicSize, float distanceMultiplier, float durationMultiplier = 1)
    {
        _startPosition = startPosition;
        _endPosition = endPosition;
        _moveCurve = moveCurve;
        
        _startOrthograpicSize = startOrthograpicSize;
        _endOrthograpicSize = endOrthograpicSize;
        _zoomCurve = zoomCurve;
        _addZoomCurve = addZoomCurve;

        _startTime = Time.time;
        _scale = 1 / durationMultiplier;
        _distanceMultiplier = distanceMultiplier;

        // At an addZoomCurve value of 1 the bump is distance × distanceMultiplier × factor, which
        // equals the headroom above the larger size: max 10, sizes 5 and 6, distance 8, multiplier
        // 1 give factor 0.5 and a bump of 4; zero distance sets factor to 0 and avoids dividing by
        // zero.
        distance = Vector2.Distance(startPosition, endPosition);
        if (distance > 0)
        {
            factor = (maxOrthograpicSize - Mathf.Max(startOrthograpicSize, endOrthograpicSize)) / (distance * _distanceMultiplier);
            if (factor > 1)
            {
                // When the headroom exceeds the scaled distance, factor is above 1, so 1 - factor
                // is negative and clamps to 0, removing the bump entirely.
                factor = Mathf.Clamp01(1 - factor);
            }
        }
        else
            factor = 0;
    }

    public Vector2 Move(Transform currentTransform, Vector2 targetPosition)
    {
        float f = _moveCurve.Evaluate((Time.time - _startTime) * _scale);
        return Vector2.Lerp(_startPosition, targetPosition, f);
    }

    public bool IsMoving(CameraController cameraController)
    {
        return cameraController.IsZooming || !cameraController.IsTargetPositionAchieved();
    }

    public Vector2? ShouldUpdateTargetPosition(CameraController cameraController)
    {
        if (cameraController.IsZooming)
            return _endPosition;

        return null;
    }

    public float Zoom(float currentZoom, float targetZoom)
    {
        float f = (Time.time - _startTime) * _scale;
        float f2 = _zoomCurve.Evaluate(f);
        float add = _addZoomCurve.Evaluate(f) * distance * _distanceMultiplier * factor;
        return Mathf.Lerp(_startOrthograpicSize, targetZoom, f2) + add;
    }
}
