/*
 * Plays the inherited curve movement until its scaled time passes 1, then hands every later Move
 * call to the supplied fallback movement, so the camera keeps following a target that changes
 * after the curve ends.
 */
using DG.Tweening;
using UnityEngine;

public class AnimCurveCameraMovementWithFallback : AnimCurveCameraMovement
{
    ICameraMovement _fallbackMovement;

    public AnimCurveCameraMovementWithFallback(Vector2 startPosition, AnimationCurve curve, ICameraMovement fallbackMovement, float durationMultiplier = 1) : 
        base(startPosition, curve, durationMultiplier)
    {
        _fallbackMovement = fallbackMovement;
    }

    public override Vector2 Move(Transform currentTransform, Vector2 targetPosition)
    {
        if (IsCurveEnded())
            return _fallbackMovement.Move(currentTransform, targetPosition);

        return base.Move(currentTransform, targetPosition);
    }
}
