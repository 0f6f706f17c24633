/*
 * Spawns an asset-bundle prefab once at a set world position and rotation, optionally parented
 * under this object. ResetTrigger re-arms it for another spawn.
 */
using UnityEngine;

public class InstantiateAssetBundleComponent : MonoBehaviour
{
    [SerializeField, DropProperty(DropPropertyAttribute.Type.Position)]
    private Vector3 m_position;

    [SerializeField, DropProperty(DropPropertyAttribute.Type.Rotation)]
    private Vector3 m_rotation;

    [SerializeField]
    private AssetBundleGameObject m_gameObject;

    bool triggered;

    public void InstantiateTrigger()
    {
        if (!triggered)
        {
            GameObject.Instantiate(m_gameObject.GetSource(), m_position, Quaternion.Euler(m_rotation));
            triggered = true;
        }
    }

    public void InstantiateAsChildTrigger()
    {
        if (!triggered)
        {
            GameObject go = GameObject.Instantiate(m_gameObject.GetSource(), m_position, Quaternion.Euler(m_rotation));
            // SetParent keeps the world pose by default, so the spawn position stays in world
            // space.
            go.transform.SetParent(transform);
            triggered = true;
        }
    }

    public void ResetTrigger()
    {
        triggered = false;
    }
}
