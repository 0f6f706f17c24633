/*
 * Spawns a referenced prefab once at a set world position and Euler rotation, either free or
 * parented under this object. ResetTrigger re-arms it.
 */
using UnityEngine;

public class InstantiateComponent : MonoBehaviour
{
    [SerializeField, DropProperty(DropPropertyAttribute.Type.Position)]
    private Vector3 m_position;

    [SerializeField, DropProperty(DropPropertyAttribute.Type.Rotation)]
    private Vector3 m_rotation;

    [SerializeField]
    private GameObject m_gameObject;

    bool triggered;

    public void InstantiateTrigger()
    {
        if (!triggered)
        {
            GameObject.Instantiate(m_gameObject, m_position, Quaternion.Euler(m_rotation));
            triggered = true;
        }
    }

    public void InstantiateAsChildTrigger()
    {
        if (!triggered)
        {
            GameObject go = GameObject.Instantiate(m_gameObject, m_position, Quaternion.Euler(m_rotation));
            // Parenting after creation keeps the world pose, so m_position is not a local offset.
            go.transform.SetParent(transform);
            triggered = true;
        }
    }

    public void ResetTrigger()
    {
        triggered = false;
    }
}
