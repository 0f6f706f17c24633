/*
 * Mirrors this component's enabled state onto a list of other GameObjects, activating them on
 * enable and deactivating them on disable. ForceUpdate resyncs them from activeSelf.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISubObject : MonoBehaviour
{
    public List<GameObject> objects;

    public virtual void OnEnable()
    {
        Activate(true);
    }

    public virtual void OnDisable()
    {
        Activate(false);
    }

    public virtual void ForceUpdate()
    {
        Activate(gameObject.activeSelf);
    }

    public virtual void Activate(bool value)
    {
        foreach (var e in objects)
        {
            e.SetActive(value);
        }
    }
}
