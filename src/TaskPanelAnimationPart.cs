/*
 * Swaps the HUD task-panel animation for an asset-bundle prefab while Match3Window is open. OnInit
 * hooks the window at once if it exists; otherwise it subscribes to UIMainController's static
 * added and removed events and hooks the window when it appears. On open, if IsAvailable, the HUD
 * animation is hidden and the prefab is instantiated beside it; on close the instance is destroyed
 * and the HUD animation is shown again. ClearWindows, run on reset and on event end, removes every
 * subscription.
 */
using System.Collections.Generic;
using InGameEvents;
using UnityEngine;

public class TaskPanelAnimationPart : EventPart
{
    [SerializeField]
    protected AssetBundleGameObject _taskPanelAnimationSource;
    
    [SerializeField]
    private Assets.Scripts.Cutscene.ConditionNode condition;
    
    [SerializeField]
    private bool _isExclude;

    private GameObject _taskPanelAnimationInstance;
    private UIBaseWindow _match3Window;

    [SerializeField] 
    protected List<Match3EventData> _match3Data = new();

    public GameObject TaskPanelAnimationInstance => _taskPanelAnimationInstance;

    public override void OnInit()
    {
        // An ended event installs no hooks.
        if (!EventItem.IsEventEnd())
        {
            if (MonoSingleton<UIMainController>.Instance.HasWindow("Match3Window"))
            {
                Match3WindowAdded();
            }
            else
            {
                // These events are static, so ClearWindows must remove the handlers.
                UIMainController.OnWindowAdded   += AddUIToWindows;
                UIMainController.OnWindowRemoved += RemoveUIWindows;
            }
        }
    }

    public virtual void AddUIToWindows(string windowId)
    {
        if ("Match3Window" == windowId)
        {
            Match3WindowAdded();
        }
    }

    private void Match3WindowAdded()
    {
        _match3Window = MonoSingleton<UIMainController>.Instance.GetWindow("Match3Window");
        _match3Window.OnWindowOpen   += OnMatch3WindowOpen;
        _match3Window.OnWindowClosed += OnMatch3WindowClose;
    }

    public virtual void RemoveUIWindows(string windowId)
    {
        if ("Match3Window" == windowId)
        {
            // Only drops the reference; the window's open and close handlers stay attached.
            _match3Window = null;
        }
    }

    private void OnMatch3WindowOpen()
    {
        if (IsAvailable)
        {
            MonoSingleton<HUDController>.Instance.taskPanelAnimation.SetActive(false);
            // Placed under the HUD object's parent, with worldPositionStays false so it keeps the
            // prefab's local layout.
            _taskPanelAnimationInstance = Object.Instantiate(_taskPanelAnimationSource.GetSource(),
                MonoSingleton<HUDController>.Instance.taskPanelAnimation.transform.parent, false);
        }
    }

    private void OnMatch3WindowClose()
    {
        if (_taskPanelAnimationInstance != null)
        {
            Object.Destroy(_taskPanelAnimationInstance);
            _taskPanelAnimationInstance = null;
        }

        // The HUD animation is re-enabled on every close, even when no instance was created.
        MonoSingleton<HUDController>.Instance.taskPanelAnimation.SetActive(true);
    }

    public override void OnReset()
    {
        ClearWindows();
    }

    public override void EndEvent()
    {
        base.EndEvent();
        ClearWindows();
    }

    protected void ClearWindows()
    {
        UIMainController.OnWindowAdded   -= AddUIToWindows;
        UIMainController.OnWindowRemoved -= RemoveUIWindows;
        if (_match3Window != null)
        {
            _match3Window.OnWindowOpen   -= OnMatch3WindowOpen;
            _match3Window.OnWindowClosed -= OnMatch3WindowClose;
            _match3Window                = null;
        }
    }

    /// <summary>
    /// The condition node gates first. An empty list matches every level; a listed level returns
    /// !_isExclude and any other returns _isExclude. With _isExclude set and list [A], the part is
    /// off in A and on elsewhere.
    /// </summary>
    public override bool IsAvailable
    {
        get
        {
            if (!IsReady())
            {
                return false;
            }

            if (_match3Data.Count == 0)
            {
                return true;
            }

            foreach (var match3EventData in _match3Data)
            {
                if (Match3Engine.LevelLoadController.Match3Type == match3EventData.type &&
                    Match3Engine.LevelLoadController.LevelKey == match3EventData.key)
                {
                    return !_isExclude;
                }
            }
            
            return _isExclude;
        }
    }

    protected bool IsReady()
    {
        // The node is optional; it is updated before reading so that its state reflects the
        // current moment.
        if (condition)
        {
            condition.Update();
            return condition.GetState();
        }

        return true;
    }
}
