/*
 * Base asset type for editor actions. Each subclass does all its work in DoAction.
 */
using UnityEngine;

namespace Match3Engine.NewCreator
{
    public abstract class BaseAction : ScriptableObject
    {
        public abstract void DoAction();
    }
}
