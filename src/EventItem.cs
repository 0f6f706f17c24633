/*
 * Base class for a special event asset. It tracks whether the event is initialised, started or
 * busy, holds integer start and end times that are compared with DateTimeUtils.GetCurrentTime, and
 * keeps them in an EventData.SEvent record. StartEvent, UpdateEvent and EndEvent each run Init
 * first if it has not run, so callers do not need to call Init themselves; UpdateEvent then raises
 * OnUpdateEvent. Load copies saved values in, Save writes them back, and GetSaveData keeps one
 * record per item. Subclasses override the virtual methods, several of which are empty here.
 */
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Assets.Scripts.Cutscene;

[CreateAssetMenu(menuName = "SpecialEvent/EventItem")]
public class EventItem : global::Assets.Scripts.Cutscene.Node
{
    public string id;
    public string popupName;
    public string notificationName;
    public NotificationAnchor anchor;

    /// <summary>
    /// The add and remove accessors update the delegate field with a compare-and-swap loop. Each
    /// pass combines or removes the handler on a snapshot and retries if another thread replaced
    /// the field in between, so no subscription is lost without a lock.
    /// </summary>
    public event Action OnUpdateEvent
    {
        add
        {
            Action action = this.onUpdateEvent;
            Action action2;
            do
            {
                action2 = action;
                action = Interlocked.CompareExchange<Action>(ref this.onUpdateEvent, (Action)Delegate.Combine(action2, value), action);
            }
            while (action != action2);
        }
        remove
        {
            Action action = this.onUpdateEvent;
            Action action2;
            do
            {
                action2 = action;
                action = Interlocked.CompareExchange<Action>(ref this.onUpdateEvent, (Action)Delegate.Remove(action2, value), action);
            }
            while (action != action2);
        }
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Action onUpdateEvent;

    /// <summary>
    /// These runtime flags are marked NonSerialized, so they are not stored with the asset.
    /// </summary>
    [NonSerialized]
    private bool m_Inited;

    [NonSerialized]
    private bool m_Started;

    [NonSerialized]
    private bool m_Busy;

    public bool Inited
    {
        get
        {
            return this.m_Inited;
        }
        protected set
        {
            this.m_Inited = value;
        }
    }

    public bool Started
    {
        get
        {
            return this.m_Started;
        }
        protected set
        {
            this.m_Started = value;
        }
    }

    public bool Busy
    {
        get
        {
            return this.m_Busy;
        }
        protected set
        {
            this.m_Busy = value;
        }
    }

    /// <summary>
    /// The dates are NonSerialized too; they are restored through Load rather than from the asset.
    /// </summary>
    [NonSerialized]
  private int m_StartDate;

  [NonSerialized]
  private int m_EndDate;

  public int StartDate
  {
    get
    {
      return this.m_StartDate;
    }
    set
    {
      this.m_StartDate = value;
    }
  }

  public int EndDate
  {
    get
    {
      return this.m_EndDate;
    }
    set
    {
      this.m_EndDate = value;
    }
  }

  /// <summary>
  /// Created lazily by GetSaveData and then reused, so repeated calls return the same record.
  /// </summary>
  [NonSerialized]
  private EventData.SEvent m_SaveEventData;

  public virtual void Init()
  {
    this.Inited = true;
  }

  protected void OnUpdateEventCall()
  {
    EventHelper.SafeCall(this.onUpdateEvent);
  }

  public virtual void ShowNotificationItem()
  {
  }

  public virtual UISpecialEventPopup GetSpecialEventPopup()
  {
    return null;
  }

  public virtual void ShowPopup()
  {
  }

  public virtual void StartEvent()
  {
    if (!this.Inited)
      this.Init();
    this.Started = true;
  }

  public virtual void UpdateEvent()
  {
    if (!this.Inited)
      this.Init();
    this.OnUpdateEventCall();
  }

  public virtual void EndEvent()
  {
    if (!this.Inited)
      this.Init();
  }

  public virtual bool IsStarted()
  {
    return this.Started;
  }

  public virtual bool IsAvailable()
  {
    return true;
  }

  public virtual bool IsAvailableAndInited()
  {
    return this.Inited && this.IsAvailable();
  }

  public virtual bool IsTimedEvent()
  {
    // An EndDate of 0 or less marks an event with no time limit.
    return this.EndDate > 0;
  }

  public int GetSecondsLeft()
  {
    // Negative once EndDate has passed: EndDate 1000 at current time 1003 gives -3, which
    // IsEventEnd treats as ended, while exactly 0 still counts as running.
    return this.EndDate - DateTimeUtils.GetCurrentTime();
  }

  public virtual bool IsEventEnd()
  {
    return this.GetSecondsLeft() < 0;
  }

  public virtual void NotificationTimerEnd()
  {
  }

  public virtual global::EventData.SEvent GetSaveData()
  {
    if (this.m_SaveEventData == null)
      this.m_SaveEventData = this.CreateNewSaveData();
    return this.m_SaveEventData;
  }

  /// <summary>
  /// Subclasses override this to give GetSaveData their own record to cache.
  /// </summary>
  protected virtual global::EventData.SEvent CreateNewSaveData()
  {
    return new global::EventData.SEvent();
  }

  public virtual void Load(global::EventData.SEvent sEventData)
  {
    // Zero dates in the record leave the current values unchanged, while the started flag is
    // always copied.
    if (sEventData.startDate != 0)
      this.StartDate = sEventData.startDate;
    if (sEventData.endDate != 0)
      this.EndDate = sEventData.endDate;
    this.Started = sEventData.started;
  }

  public virtual void Save(global::EventData.SEvent sEventData)
  {
    sEventData.id = this.id;
    sEventData.startDate = this.StartDate;
    sEventData.endDate = this.EndDate;
    sEventData.started = this.Started;
  }
}
