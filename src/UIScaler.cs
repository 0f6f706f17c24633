/*
 * Scales the object uniformly in X and Y by a reference aspect divided by the camera's aspect. It
 * recomputes on enable and on regaining focus; for example, 1.778 on a 4:3 camera gives about
 * 1.33.
 */
using UnityEngine;

public class UIScaler : MonoBehaviour
{
    private Camera _camera;

    public float defaultAspect = 1.77777777777f;

    void OnEnable()     => SetScale();
    void OnApplicationFocus(bool focus) { if (focus) SetScale(); }

    [ContextMenu("SetScale")]
    private void SetScale()
    {
        if (!_camera)
        {
            _camera = Camera.main ? Camera.main : FindObjectOfType<Camera>();
        }

        float k = defaultAspect / _camera.aspect;
        transform.localScale = new Vector3(k, k, 1f);
    }
}
