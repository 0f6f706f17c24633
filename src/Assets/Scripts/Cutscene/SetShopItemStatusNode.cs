/*
 * Sets one shop item to a configured status and finishes. ForceFinish applies the status as well,
 * so skipping the node does not leave the item unchanged.
 */
using System;
using Assets.Scripts.Cutscene;

namespace Assets.Scripts.Cutscene
{
    [NodeGroup("Shop"), Serializable]
	public class SetShopItemStatusNode : ActionNode
	{
		public string ShopItemKey;
		public Shop.Status Status;

        public SetShopItemStatusNode() : base()
    	{
    	}

    	public override void Start()
        {
            base.Start();
            UnlockShopItem();
            Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            UnlockShopItem();
        }

    	/// <summary>
    	/// Applies whatever Status is configured, not only an unlocking one.
    	/// </summary>
    	public void UnlockShopItem()
    	{
            Shop.ShopController.Instance.SetShopItemStatus(ShopItemKey, Status);
    	}
    }
}
