/*
 * Holder that accepts a Unity Object of type T through PutObject.
 */
using UnityEngine;

public interface ILocationAsset<T> where T : Object
{
    void PutObject(T obj);
}
