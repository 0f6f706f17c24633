/*
 * Toy shop event popup that starts the match-3 level through the GameUI window when a level is
 * started from it, and that swaps itself for the event item's main popup when asked to show a
 * popup.
 */
using Products;
using TMPro;
using UnityEngine;

namespace ItemShop
{
    public class UIToyShopPopup : UISpecialEventPopup
    {
        public bool IsForceOpen { get; set; }
        
        public override void OnStartLevel()
        {
            base.OnStartLevel();

            var match3 = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
            match3.OnStartMatch3ButtonClick();
        }

        public override void OpenWindow()
        {
            base.OpenWindow();
        }

        public override void CloseWindow()
        {
            base.CloseWindow();

            IsForceOpen = false;
        }

        public override void ShowPopup()
        {
            // Closing first also clears IsForceOpen before the item's main popup opens.
            CloseWindow();
            (m_Item as ItemShopEventItem).ShowMainPopup();
        }
    }
}
