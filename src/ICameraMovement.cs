using UnityEngine;

/// <summary>
/// How the map camera moves towards its target: the next position for this frame, whether it is
/// still moving, and a new target when the movement itself changes it (null keeps the target).
/// </summary>
public interface ICameraMovement
{
    Vector2 Move(Transform currentTransform, Vector2 targetPosition);

    bool IsMoving(CameraController cameraController);

    Vector2? ShouldUpdateTargetPosition(CameraController cameraController);
}
