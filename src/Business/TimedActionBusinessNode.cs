/*
 * Configures a timed-action business and builds a TimedActionBusiness from its fields, with a
 * store icon taken from a directly assigned sprite or loaded by reference.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Business
{
    [NodeGroup("Timed")]
    public class TimedActionBusinessNode : TimedBusinessNode
    {   
        public Sprite overrideSprite;
        [AssetReference]
        public string overrideSpriteReference;
        public override BusinessItem GetBuilding()
        {
            TimedActionBusiness tabusiness = new TimedActionBusiness();
            tabusiness.Init(businessName, time, maxLvl, price, buildType, state, currencyType, type, storeIcon);
            tabusiness.upgrades = this.upgrades;
            return tabusiness;
        }
        
        /// <summary>
        /// Uses the inline sprite when assigned, else loads one by the reference string, else null;
        /// Unity's implicit bool check treats a destroyed sprite as unassigned.
        /// </summary>
        public Sprite storeIcon
        {
            get
            {
                if (overrideSprite)
                    return overrideSprite;
                
                if (!string.IsNullOrEmpty(overrideSpriteReference))
                {
                    return ResourceManager.GetAssetByReference<Sprite>(overrideSpriteReference);
                }

                return null;
            }
        }
    }
}
