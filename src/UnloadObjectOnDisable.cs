/*
 * Frees the target asset with Resources.UnloadAsset each time the component is disabled.
 */
using UnityEngine;

public class UnloadObjectOnDisable : MonoBehaviour
{
    public Object target;

    private void OnDisable()
    {
        Resources.UnloadAsset(target);
    }
}
