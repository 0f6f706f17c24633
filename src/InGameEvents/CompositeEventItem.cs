/*
 * Event item built from a list of parts and a list of condition nodes. Init, StartEvent,
 * UpdateEvent and EndEvent run the base item first and then each part in list order, and
 * StartEvent skips the parts when the event had already started. The item is available only if the
 * base check passes and every condition holds after being updated. Its popup comes from a
 * PopupPart when one exists; otherwise a window is created once and cached, either from the asset
 * bundle or by looking up popupName. The parts also supply the core task logics for the match-3
 * level.
 */
using Assets.Scripts.Cutscene;
using Match3Engine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace InGameEvents
{
    [CreateAssetMenu(menuName = "SpecialEvent/CompositeEventItem")]
    public class CompositeEventItem : EventItem, ICoreGameEvent
    {
        [HideInInspector]
        public List<BaseEventPart> parts = new List<BaseEventPart>();
        [HideInInspector]
        public List<ConditionNode> conditions = new List<ConditionNode>();
        protected List<ConditionNode> m_Conditions;

        public bool uiFromBundle = true;
        protected UIEventWindow m_Popup;

        public List<ConditionNode> Conditions
        {
            get
            {
                // The copy is made on first access only, so conditions added to the serialized
                // list afterwards are not seen through Conditions.
                if(m_Conditions == null)
                {
                    m_Conditions = new List<ConditionNode>();
                    for(int i = 0; i < conditions.Count; i++)
                    {
                        m_Conditions.Add(conditions[i]);
                    }
                }
                return m_Conditions;
            }
        }

        public override void Init()
        {
            base.Init();
            for(int i = 0; i < parts.Count; i++)
            {
                parts[i].Init(this);
            }
        }

        public bool HasPart<T>() where T : BaseEventPart
        {
            return parts.Find(x => x is T) != null;
        }

        public T GetPart<T>() where T : BaseEventPart
        {
            return (T)parts.Find(x => x is T);
        }

        public T GetPart<T>(System.Predicate<T> predicate) where T : BaseEventPart
        {
            // A null predicate makes the comparison with true fail, so no part is returned.
            return (T)parts.Find(x => x is T && predicate?.Invoke(x as T) == true);
        }

        /// <summary>
        /// T is constrained only to class, so interfaces can be requested as well; matches come
        /// back in part order.
        /// </summary>
        public List<T> GetParts<T>() where T : class
        {
            var itemList = parts.FindAll(x => x is T);
            return itemList.Select(x => x as T).ToList();
        }

        public override void StartEvent()
        {
            // Started state is read before base.StartEvent, so parts are started only when the
            // event was not started before this call.
            bool isStarted = IsStarted();
            base.StartEvent();

            if(isStarted)
            {
                return;
            }

            for(int i = 0; i < parts.Count; i++)
            {
                parts[i].StartEvent();
            }
        }

        public override void UpdateEvent()
        {
            base.UpdateEvent();
            for(int i = 0; i < parts.Count; i++)
            {
                parts[i].UpdateEvent();
            }
        }

        public override void EndEvent()
        {
            base.EndEvent();
            for(int i = 0; i < parts.Count; i++)
            {
                parts[i].EndEvent();
            }
        }

        public override bool IsAvailable()
        {
            // With no conditions, the condition updates are skipped and only the base check
            // applies.
            if(Conditions.Count == 0)
            {
                return base.IsAvailable();
            }

            // Every condition is updated before any state is read, and All stops at the first
            // false state.
            Conditions.ForEach(x => { x.Update(); });

            return base.IsAvailable() && Conditions.All(x => x.GetState());
        }

        public override void ShowNotificationItem()
        {
            var gameWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
            gameWindow.eventNotificationController.CreateNotification(this);
        }

        public override UIEventNotification GetNotificationElementPrefab()
        {
            return base.GetNotificationElementPrefab();
        }

        public override UIPopupWindow GetSpecialEventPopup()
        {
            var part = GetPart<PopupPart>();
            if(part != null)
                return part.GetSpecialEventPopup();

            if(m_Popup != null)
                return m_Popup;

            if(uiFromBundle)
            {
                // The bundle prefab's nameId gets id appended so that AddChildPopup registers the
                // window under a per-event name; for example, nameId Popup and id 12 give Popup12.
                var parentPopup = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("uibundle", popupName, true).GetComponent<UIPopupWindow>();
                
                string window = parentPopup.nameId + id;
                string tempId = parentPopup.nameId;
            
                parentPopup.nameId = window;

                var gameWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
                gameWindow.AddChildPopup(parentPopup);
            
                m_Popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIEventWindow>(window);
                m_Popup.Init(this);
                // Restoring the prefab's nameId lets later events using the same bundle asset
                // build their names from the unsuffixed value.
                parentPopup.nameId = tempId;
                return m_Popup;
            }

            m_Popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIEventWindow>(popupName);
            m_Popup.Init(this);
            return m_Popup;
        }

        public override void ShowPopup()
        {
            GetSpecialEventPopup().OpenWindowInQueue();
        }

        public override Assets.Scripts.Cutscene.Node Clone()
        {
            CompositeEventItem ev = base.Clone() as CompositeEventItem;
            // The list from base.Clone is emptied and refilled with cloned parts, so the copy gets
            // its own part objects rather than this item's.
            ev.parts.Clear();
            foreach(BaseEventPart part in parts)
            {
                ev.parts.Add(part.Clone() as BaseEventPart);
            }

            return ev;
        }

        public virtual List<ICoreTaskLogic> GetCoreTaskLogics()
        {
            var list = new List<ICoreTaskLogic>();
            for(int i = 0; i < parts.Count; i++)
            {
                var item = parts[i];
                if(item is CoreTaskLogicEventPart)
                {
                    var logic = (CoreTaskLogicEventPart)item;
                    // Only CoreTaskLogicEventPart parts whose IsLogicAvailable returns true are
                    // included, in part order.
                    if(logic.IsLogicAvailable())
                    {
                        list.Add(logic);
                    }
                }
            }
            return list;
        }

        protected virtual void OnDestroy()
        {
            for(int i = 0; i < parts.Count; i++)
            {
                // Each part is reset when this asset is destroyed.
                parts[i].OnReset();
            }
        }

        /// <inheritdoc cref="EventItem.NotificationTimerEnd"/>
        public override void NotificationTimerEnd()
        {
            base.NotificationTimerEnd();

            // When the notification timer ends, the event and its parts are updated before the
            // notification is removed from the game window.
            UpdateEvent();

            var gameWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
            gameWindow.eventNotificationController.RemoveNotification(this);
        }
    }
}
