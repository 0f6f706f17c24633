/*
 * Search data that fills positions with the world positions of every chip whose id is idChip, then
 * hands off to the base GetPositions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [System.Serializable]
    public class FUESearchByChipStepData : FUESearchStepData
    {
        public int idChip;

        public override List<Vector2> GetPositions()
        {
            // Cleared on every call so positions from an earlier search do not stay behind.
            positions.Clear();
            var newPositions = FieldAssistant.main.allChips.FindAll(x => x.id == idChip);

            for (int i = 0; i < newPositions.Count; ++i)
            {
                positions.Add(newPositions[i].gameObject.transform.position);
            }

            return base.GetPositions();
        }
    }
}
