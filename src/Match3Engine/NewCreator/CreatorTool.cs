/*
 * Base tool asset. The non-generic type lets mixed tools share one array, and T is the view
 * template each one clones.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.NewCreator
{
    public abstract class CreatorTool : ScriptableObject
    {
        public abstract void Init(RectTransform parrent);
    }

    public abstract class CreatorTool<T> : CreatorTool
    {
        public T tool;
    }
}
