/*
 * Step data whose target is one screen position supplied by a subclass.
 */
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [System.Serializable]
    public abstract class FUESearchItemStepData : FUEWithAdditionalItemsStepData
    {
        public abstract Vector2 GetPosition();
    }
}
