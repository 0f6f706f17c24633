/*
 * Step data listing the AdditionalItem prefabs that actions clone through CreateItem, plus a list
 * of offsets.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [System.Serializable]
    public abstract class FUEWithAdditionalItemsStepData : FUEBaseStepData
    {
        public List<AdditionalItem> additionalItems = new List<AdditionalItem>();
        public List<Vector2> additionalItemsOffset = new List<Vector2>();
    }

}
