/*
 * Treasures event node that reports whether the loaded match-3 level is listed for the event, and
 * picks the reward pack that matches the item's current treasures level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Cutscene;
using Match3Engine;
using Products;
using UnityEngine;
using InGameEvents;

namespace Treasures
{
    [NodeGroup("Treasures")]
    public class TreasuresEventPart : EventPart
    {
        public List<STreasureMatch3Data> match3Data = new List<STreasureMatch3Data>();
        
        protected TreasuresEventItem m_TreasureEventItem;

        [SerializeField] protected NestedProductsPackWithLevel reward;

        public bool IsActive
        {
            // True when any entry's type and key both match the level that LevelLoadController
            // currently holds.
            get { return match3Data.FindIndex(x => x.type == LevelLoadController.Match3Type && x.key == LevelLoadController.LevelKey) != -1; }
        }

        public override void OnInit()
        {
            m_TreasureEventItem = (TreasuresEventItem) EventItem;
        }

        public BaseProductsPack GetReward()
        {
            int treasuresLevelNumber = m_TreasureEventItem.CurrentLevel;

            // Pack with the highest Level; reaching or passing that level always returns this
            // pack.
            ProductsPackWithLevel lastReward = reward.ChildPacks.Find(x => x.Level == reward.ChildPacks.Max(y => y.Level));

            if ((bool) lastReward && treasuresLevelNumber >= lastReward.Level)
            {
                return lastReward;
            }
            
            // Walks neighbouring pairs and assumes ChildPacks ascend by Level: with levels 1, 3
            // and 6 and CurrentLevel 4, the pair (3, 6) returns the level-3 pack, while
            // CurrentLevel 0 matches no pair and returns null.
            for (int i = 0; i < reward.ChildPacks.Count - 1; i++)
            {
                ProductsPackWithLevel currentReward = reward.ChildPacks[i];
                ProductsPackWithLevel nextReward = reward.ChildPacks[i + 1];

                if (treasuresLevelNumber >= currentReward.Level && treasuresLevelNumber < nextReward.Level)
                {
                    return currentReward;
                }
            }

            return null;
        }
    }

    [Serializable]
    public class STreasureMatch3Data
    {
        public Match3Type type;
        public string key;
    }
}
