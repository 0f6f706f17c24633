/*
 * A special-event asset that tracks, per match-3 level, whether the item shop event applies, and
 * builds its main popup on first use. Init caches the event's ItemShopEventPart, and UpdateEvent
 * checks that part's lastAddedItem after the base update, queueing the main popup once a toy has
 * been saved since the part initialised. The popup is resolved once and cached in m_MainPopup,
 * either from the asset bundle or from an existing window named by mainPopupName.
 */
using System.Collections.Generic;
using Match3Engine;
using UnityEngine;

namespace ItemShop
{
    [CreateAssetMenu(menuName = "SpecialEvent/ItemShopEvent")]
    public class ItemShopEventItem : InGameEvents.SpecialEventItem
    {
        [SerializeField]
        public string mainPopupName;

        protected UIEventWindow m_MainPopup;
        [SerializeField]
        protected List<Match3EventData> match3Data = new List<Match3EventData>();

        protected ItemShopEventPart m_ItemShopEventPart;
        /// <summary>
        /// True when any match3Data entry matches both LevelLoadController.Match3Type and LevelKey;
        /// FindIndex gives -1 when none match, including for an empty list.
        /// </summary>
        public bool IsActive => match3Data.FindIndex(x => x.type == LevelLoadController.Match3Type && x.key == LevelLoadController.LevelKey) != -1;

        public override void Init()
        {
            base.Init();
            // Runs after base.Init so the event's parts are available; UpdateEvent relies on this
            // cached part.
            m_ItemShopEventPart = this.GetPart<ItemShopEventPart>();
        }

        protected override EventData.SEvent CreateNewSaveData()
        {
            return new EventData.SItemShopEvent();
        }

        public UIPopupWindow GetSpecialEventMainMainPopup()
        {
            if (m_MainPopup != null) return m_MainPopup;

            if (uiFromBundle)
            {
                var bundlePopup = AssetBundlesLoader.Instance.GetBundleAssetByName<GameObject>("uibundle", mainPopupName, true).GetComponent<UIPopupWindow>();
                
                // The bundle popup's nameId is suffixed with this event's id so the child added
                // under GameUI can be found by a key unique to this event; the original nameId is
                // restored once the window has been fetched.
                var tmpPopupNameId = bundlePopup.nameId + id;
                var prevPopupNameId = bundlePopup.nameId;
                bundlePopup.nameId = tmpPopupNameId;

                var gameWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
                gameWindow.AddChildPopup(bundlePopup);

                m_MainPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIEventWindow>(tmpPopupNameId);
                m_MainPopup.Init(this);
                bundlePopup.nameId = prevPopupNameId;
                return m_MainPopup;
            }

            m_MainPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIEventWindow>(mainPopupName);
            m_MainPopup.Init(this);
            return m_MainPopup;
        }

        public void ShowMainPopup()
        {
            GetSpecialEventMainMainPopup().OpenWindowInQueue();
        }

        public override void UpdateEvent()
        {
            base.UpdateEvent();
                
            // lastAddedItem is -1 from the part's OnInit until SaveToy sets it, so -1 means no toy
            // saved yet.
            if(m_ItemShopEventPart.lastAddedItem != -1)
				ShowMainPopup();
        }

        public override void Load(EventData.SEvent sEventData)
        {
            base.Load(sEventData);
        }
    }
}
