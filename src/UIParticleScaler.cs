/*
 * Each frame after updates, keeps this object's uniform local scale equal to the camera
 * controller's scale times a fixed factor, assigning it only when it changes.
 */
using UnityEngine;

public class UIParticleScaler : MonoBehaviour
{
    [SerializeField]
    private float additionalScale = 1;

    private void LateUpdate()
    {
        var scale = CameraController.Instance.Scale * additionalScale;
        var scaleVector = Vector3.one * scale;

        if (scaleVector != transform.localScale)
        {
            transform.localScale = scaleVector;
        }
    }
}
