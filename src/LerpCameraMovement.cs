/*
 * Frame-rate-scaled easing: each Move covers lerpValue × deltaTime of the remaining gap, so with
 * lerpValue 5 at 60 fps about 8% of the distance is closed per frame.
 */
using UnityEngine;

public class LerpCameraMovement : ICameraMovement
{
    float _lerpValue;

    public LerpCameraMovement(float lerpValue)
    {
        _lerpValue = lerpValue;
    }

    public Vector2 Move(Transform currentTransform, Vector2 targetPosition)
    {
        return Vector2.Lerp(currentTransform.position, targetPosition, _lerpValue * Time.deltaTime);
    }

    public bool IsMoving(CameraController cameraController)
    {
        return !cameraController.IsTargetPositionAchieved();
    }

    public Vector2? ShouldUpdateTargetPosition(CameraController cameraController)
    {
        return null;
    }
}
