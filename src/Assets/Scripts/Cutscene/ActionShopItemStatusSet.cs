/*
 * Sets a shop item's status through the shop controller as an instant cutscene step. Start applies
 * it and finishes; ForceFinish applies it after the base call. UnlockShopItem writes whatever
 * Status holds.
 */
using Shop;

namespace Assets.Scripts.Cutscene
{
    internal class ActionShopItemStatusSet : ActionBase
    {
        public string ShopItemKey;
        public Status Status;

        public override void Start()
        {
            base.Start();
            UnlockShopItem();
            Finish();
        }

        public override void Update()
        {
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            UnlockShopItem();
        }

        public void UnlockShopItem()
        {
            MonoSingleton<ShopController>.Instance.SetShopItemStatus(ShopItemKey, Status);
        }
    }
}
