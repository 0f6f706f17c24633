using UnityEngine;

/// <summary>
/// Keeps the map camera inside the playable area: set up for the camera, refreshed when the view
/// changes, and clamping each new target position.
/// </summary>
public interface ICameraConstraints
{
    void Init(CameraController cameraController);

    void Update();

    Vector2 ClampTargetPosition(Vector2 targetPosition);
}
