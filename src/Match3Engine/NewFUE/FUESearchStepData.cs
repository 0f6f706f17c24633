using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    /// <summary>
    /// Step data of a tutorial step that points at things found on the board: a subclass fills
    /// positions with their world positions, and GetPositions hands out a copy.
    /// </summary>
    [System.Serializable]
    public abstract class FUESearchStepData : FUEWithAdditionalItemsStepData
    {
        protected List<Vector2> positions = new List<Vector2>();

        public virtual List<Vector2> GetPositions()
        {
            return new List<Vector2>(positions);
        }
    }
}
