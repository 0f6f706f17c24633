/*
 * Shop item asset for animals. Buying defers entirely to ShopItem. The cutscene closes the Journal
 * window, then loads cutsceneObject into ActionManager with a new Quest and starts it. Name and
 * description come from the Shop table under key plus ".Name" or ".Description"; every animal
 * shares one bought text.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Shop
{
    [CreateAssetMenu(menuName = "Shop/AnimalShopItem")]
    public class AnimalShopItem : ShopItem
    {
        public override void Buy(Price price)
        {
            base.Buy(price);
        }

        public override void ShowCutsene()
        {
            UIQuestJournalWindow journal = MonoSingleton<UIMainController>.Instance.GetWindow<UIQuestJournalWindow>("Journal");
            journal.CloseWindow();
            // The cutscene must be loaded before DoStart runs it.
            ActionManager.Instance.ReadFromScriptableObject(cutsceneObject, new Assets.Scripts.Quests.Quest(), true);
            ActionManager.Instance.DoStart();
        }

        public override string LocalizedBoughtText
        {
            get
            {
                return Language.Get("Animals.Bought", "Shop");
            }
        }

        public override string LocalizedShopItemName
        {
            get
            {
                return Language.Get(key + ".Name", "Shop");
            }
        }

        public override string LocalizedShopItemDescription
        {
            get
            {
                return Language.Get(key + ".Description", "Shop");
            }
        }
    }
}
