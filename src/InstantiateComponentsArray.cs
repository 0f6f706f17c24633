/*
 * Holds several spawnable prefabs, each with its own one-shot trigger, and spawns them by index.
 * The Trigger methods respect the trigger, while Instantiate and InstantiateAsChild re-arm it
 * first and so spawn on every call.
 */
using System;
using UnityEngine;

public class InstantiateComponentsArray : MonoBehaviour
{
    [Serializable]
    public class ObjectData
    {
        [SerializeField, DropProperty (DropPropertyAttribute.Type.Position)]
        private Vector3 m_position;

        [SerializeField, DropProperty (DropPropertyAttribute.Type.Rotation)]
        private Vector3 m_rotation;

        [SerializeField]
        private GameObject m_gameObject;

        /// <summary>
        /// Kept per entry, so firing one entry leaves the others armed.
        /// </summary>
        bool triggered;

        public void InstantiateTrigger()
        {
            if (!triggered)
            {
                GameObject.Instantiate(m_gameObject, m_position, Quaternion.Euler(m_rotation));
                triggered = true;
            }
        }

        public void InstantiateAsChildTrigger(Transform tr)
        {
            if (!triggered)
            {
                // With a parent passed, Unity treats the position and rotation as world space.
                GameObject.Instantiate(m_gameObject, m_position, Quaternion.Euler(m_rotation), tr);
                triggered = true;
            }
        }

        public void ResetTrigger()
        {
            triggered = false;
        }
    }

    public ObjectData[] objects;

    /// <summary>
    /// An index outside objects throws IndexOutOfRangeException.
    /// </summary>
    public void InstantiateTrigger(int i)
    {
        objects[i].InstantiateTrigger();
    }

    public void InstantiateAsChildTrigger(int i)
    {
        objects[i].InstantiateAsChildTrigger(transform);
    }

    public void Instantiate(int i)
    {
        objects[i].ResetTrigger();
        objects[i].InstantiateTrigger();
    }

    public void InstantiateAsChild(int i)
    {
        objects[i].ResetTrigger();
        objects[i].InstantiateAsChildTrigger(transform);
    }
}
