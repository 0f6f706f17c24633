/*
 * Switches the UI canvas render mode while any listed window is open. OnInit hooks the listed
 * windows that already exist and listens for windows being added or removed, so later ones are
 * hooked and removed ones unhooked. appliedWindows records hooked ids so no window is subscribed
 * twice. Opening a window applies canvasRenderModeId with the chosen camera, and closing it
 * reverts the mode. Without the match-3 camera, the main camera is frozen while the window is
 * open.
 */
using Assets.Scripts.Cutscene;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using InGameEvents;

public class UIWindowCanvasRenderModePart : EventPart
{
    [SerializeField]
    protected string canvasRenderModeId;
    [SerializeField]
    protected bool match3Camera;
    
    [SerializeField]
    protected List<string> windowIds = new List<string>();
    /// <summary>
    /// Ids currently hooked; a subset of windowIds.
    /// </summary>
    protected List<string> appliedWindows = new List<string>();
    
    protected Camera GetCanvasCamera()
    {
        // Uses the match-3 field camera when match3Camera is set, otherwise the main camera.
        return match3Camera ? MonoSingleton<Match3Engine.FieldCamera>.Instance.Camera : CameraController.Instance.MainCamera;
    }
    
    public override void OnInit()
    {
        for (int i = 0; i < windowIds.Count; i++)
            SubscribeWindow(windowIds[i]);

        UIMainController.OnWindowAdded += SubscribeWindow;
        UIMainController.OnWindowRemoved += RemoveSubscribtionWindow;
    }
    
    protected override void OnDisable()
    {
        // Unhooks the static events only while a UIMainController instance still exists.
        if(MonoSingleton<UIMainController>.HasInstance)
        {
            UIMainController.OnWindowAdded -= SubscribeWindow;
            UIMainController.OnWindowRemoved -= RemoveSubscribtionWindow;
        }
    }
    
    private void SubscribeWindow(string windowId)
    {
        // Skips ids already hooked or not configured, so repeated add events are harmless.
        if (appliedWindows.Contains(windowId) || !windowIds.Contains(windowId))
            return;

        var window = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseWindow>(windowId);
        // If the window does not exist yet, the id stays unhooked until its add event arrives.
        if (window)
        {
            window.OnWindowOpen += SetCanvasRenderMode;
            window.OnWindowClosed += RevertCanvasRenderMode;
            appliedWindows.Add(windowId);
        }
    }

    private void RemoveSubscribtionWindow(string windowId)
    {
        // Only ids hooked earlier are unhooked, and the id is dropped from appliedWindows so it
        // can be hooked again.
        if (!appliedWindows.Contains(windowId) || !windowIds.Contains(windowId))
            return;
        
        var window = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseWindow>(windowId);
        if (window)
        {
            window.OnWindowOpen -= SetCanvasRenderMode;
            window.OnWindowClosed -= RevertCanvasRenderMode;
            appliedWindows.Remove(windowId);
        }
    }

    private void SetCanvasRenderMode()
    {
        // Freezing applies only to the main camera case, so the scene camera does not move under
        // the re-rendered canvas.
        if (!match3Camera)
            CameraController.Instance.IsFreezed = true;
        MonoSingleton<UIMainController>.Instance.CanvasRendererModeController.ApplyMode(canvasRenderModeId, GetCanvasCamera());
    }

    private void RevertCanvasRenderMode()
    {
        // Unfreezes in the same case, keeping the freeze paired with the mode change.
        if (!match3Camera)
            CameraController.Instance.IsFreezed = false;
        MonoSingleton<UIMainController>.Instance.CanvasRendererModeController.RevertMode();
    }
}
