/*
 * ScriptableObject assets that hold a serialized array of Unity objects, with one concrete
 * subclass per element type so each can be created from the asset menu. ObjectArraySO adds typed
 * access to its mixed array. ScenesArraySO looks up SceneSettings by scene name and falls back to
 * the first element.
 */
using System;
using System.Linq;
using UnityEngine;

public class ArraySO<T> : ScriptableObject where T : UnityEngine.Object
{
    public T[] array;
}

[CreateAssetMenu(menuName = "Scriptable Objects/ArraySO/GameObject", order = 100)]
public class GameObjectArraySO : ArraySO<GameObject>
{
}

[CreateAssetMenu(menuName = "Scriptable Objects/ArraySO/Object", order = 100)]
public class ObjectArraySO : ArraySO<UnityEngine.Object>
{
    public T GetByIndex<T>(int index) where T : UnityEngine.Object
    {
        // Returns null when the element is not a T, because of the 'as' cast; an index out of
        // range throws.
        return array[index] as T;
    }

    public T[] GetArray<T>() where T : UnityEngine.Object
    {
        // Cast throws InvalidCastException if any element is not a T, unlike GetByIndex.
        return array.Cast<T>().ToArray();
    }
}


[CreateAssetMenu(menuName = "Scriptable Objects/ArraySO/SceneSettings")]
public class ScenesArraySO : ArraySO<SceneSettings>
{
    /// <summary>
    /// The array must be non-empty, since both fallbacks read element 0. A null or empty name
    /// returns element 0 silently, and an unknown name logs an error before returning it. With
    /// duplicate names, the first match wins.
    /// </summary>
    public SceneSettings GetSceneSettings(string name)
    {
        if (string.IsNullOrEmpty(name)) return array[0];

        var elementsCount = array.Length;
        for (var i = 0; i < elementsCount; ++i)
        {
            var sceneSettings = array[i];
            if (sceneSettings.sceneName.Equals(name))
            {
                return sceneSettings;
            }
        }

        Debug.LogErrorFormat("Scene {0} is null in SceneSettings.", name);
        return array[0];
    }
}

[CreateAssetMenu(menuName = "Scriptable Objects/ArraySO/Sprite", order = 100)]
public class SpriteArraySO : ArraySO<Sprite>
{

}

[CreateAssetMenu(menuName = "Scriptable Objects/ArraySO/Texture", order = 100)]
public class TextureArraySO : ArraySO<Texture>
{

}

[CreateAssetMenu(menuName = "Scriptable Objects/ArraySO/UIQuestNotificationElement", order = 100)]
public class UIQuestNotificationElementArraySO : ArraySO<UIQuestNotificationElement>
{

}
