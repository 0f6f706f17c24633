/*
 * Event asset built from a list of EventPart objects. Each lifecycle call (Init, StartEvent,
 * UpdateEvent, EndEvent, Load, Save) runs the base handling first and then passes the call to
 * every part in list order. Availability is decided by client-side condition nodes when any exist,
 * and by the base rule otherwise. The notification prefab and popup come from the "uibundle" asset
 * bundle or from local resources, depending on uiFromBundle. Clone rebuilds the copy's part list
 * from clones of the parts.
 */
using Assets.Scripts.Cutscene;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "SpecialEvent/SpecialEventItem")]
public class SpecialEventItem : EventItem
{
    public bool uiFromBundle = true;
    [HideInInspector]
    public List<EventPart> parts = new List<EventPart>();
	[HideInInspector]
    public List<ConditionNode> conditions = new List<ConditionNode> ();
    
    protected List<ConditionNode> m_Conditions;
    protected UISpecialEventPopup m_Popup;

    /// <summary>
    /// Built on first access as a copy of the serialized conditions list and then cached. Later
    /// edits to conditions are not seen once the copy exists.
    /// </summary>
    public List<ConditionNode> Conditions
    {
        get
        {
            if (m_Conditions == null)
            {
                m_Conditions = new List<ConditionNode>();
                for (var i = 0; i < conditions.Count; i++)
                {
                    m_Conditions.Add(conditions[i]);
                }
            }
            return m_Conditions;
        }
    }    
    public UISpecialEventPopup Popup { get { return m_Popup; } }

    public override void Init()
    {
        base.Init();
        for (int i = 0; i < parts.Count; i++)
        {
            // Each part receives this item, after the base Init has run.
            parts[i].Init(this);
        }
    }
    /// <summary>
    /// Matches by runtime type, so a part of a subclass of T also counts.
    /// </summary>
    public bool HasPart<T>() where T:EventPart
    {        
        return parts.Find(x => x is T) != null;
    }
    public T GetPart<T> ()  where T : EventPart
    {
        // Returns the first part of type T, or null when there is none.
        return (T)parts.Find(x => x is T);
    }
    public T GetPart<T>(System.Predicate<T> predicate) where T : EventPart
    {
        // A null predicate matches nothing, so the result is null rather than the first T.
        return (T)parts.Find(x => { return x is T && predicate != null && predicate(x as T); } );
    }
    public List<T> GetParts<T>() where T : EventPart
    {
        // Keeps the parts' list order.
        var list = parts.FindAll(x => x is T);
        return list.Select(x => x as T).ToList();
    }
    public override void StartEvent()
    {
        // Returns early when already started, so through this method neither the base nor the
        // parts start twice.
        if (IsStarted())
            return;

        base.StartEvent();
        for (int i = 0; i < parts.Count; i++)
        {
            parts[i].StartEvent();
        }
    }
    public override void UpdateEvent()
    {
        base.UpdateEvent();
        for (int i = 0; i < parts.Count; i++)
        {
            parts[i].UpdateEvent();
        }
    }
    public override void EndEvent()
    {
        base.EndEvent();
        for (int i = 0; i < parts.Count; i++)
        {
            parts[i].EndEvent();
        }
    }

    public override bool IsAvailable()
    {
        //check client conditions
        if (Conditions.Count == 0)
            return base.IsAvailable();

        // Every condition is refreshed before any state is read. With two conditions, one false,
        // the event is unavailable. The base rule is not consulted in this branch.
        Conditions.ForEach(x => x.Update());
        return Conditions.All(x => x.GetState());
    }
    public override void Load(EventData.SEvent sEventData)
    {
        base.Load(sEventData);
        for (int i = 0; i < parts.Count; i++)
        {
            parts[i].Load(sEventData);
        }
    }
    public override void Save(EventData.SEvent sEventData)
    {
        base.Save(sEventData);
        for (int i = 0; i < parts.Count; i++)
        {
            parts[i].Save(sEventData);
        }
    }

    public override void ShowNotificationItem()
    {
        // The game screen is found as the "GameUI" window, and this item is handed to its
        // notification controller.
        var gameScreen = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
        gameScreen.eventNotificationController.CreateNotification (this);
    }

    public virtual UIEventNotification GetNotificationElementPrefab()
    {
        if (uiFromBundle)
        {
            // Loads the prefab named notificationName from "uibundle" and takes its
            // UIEventNotification component.
            return MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("uibundle", notificationName, true).GetComponent<UIEventNotification>();
        }
        else
        {
            return ResourceManager.GetResource<UIEventNotification>("UI/Notifications", notificationName);
        }
    }

    public override UISpecialEventPopup GetSpecialEventPopup ()
    {
        if(uiFromBundle)
       {
            var loadedPopup = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("uibundle", popupName, true).GetComponent<UISpecialEventPopup>();
            // The prefab's nameId is suffixed with this item's id, so the popup added below is
            // registered and looked up under a name specific to this event; for example, "Popup"
            // with id 7 gives "Popup7". The original nameId is restored afterwards, so the next
            // call starts from the unsuffixed name instead of stacking suffixes.
            var loadedPopupName = loadedPopup.nameId + id;
            var realPopupName = loadedPopup.nameId;

            loadedPopup.nameId = loadedPopupName;

            var gameScreen = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
            gameScreen.AddChildPopup(loadedPopup);

            var popup = MonoSingleton<UIMainController>.Instance.GetWindow<UISpecialEventPopup>(loadedPopupName);
            popup.Init(this);
            loadedPopup.nameId = realPopupName;
            return popup;
        }
        else
        {
            // Without bundles, the popup is looked up directly by popupName and initialised with
            // this item.
            var popup = MonoSingleton<UIMainController>.Instance.GetWindow<UISpecialEventPopup>(popupName);
            popup.Init(this);
            return popup;
        }
    }
    public override void ShowPopup()
    {
        // The popup is fetched and initialised again on every call, then queued for opening.
        GetSpecialEventPopup().OpenWindowInQueue();
    }
    public override Assets.Scripts.Cutscene.Node Clone()
    {
        var node = base.Clone() as SpecialEventItem;

        node.parts.Clear();
        foreach (var part in parts)
            node.parts.Add(part.Clone() as EventPart);

        return node;
    }
}
