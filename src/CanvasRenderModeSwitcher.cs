/*
 * Switches the shared UI canvas into a named render mode through the main controller and reverts
 * it later. Switching on can happen automatically in OnEnable. When a window is assigned, its
 * close event triggers the revert and the handler then unsubscribes itself. OnDestroy removes that
 * subscription if the window never closed.
 */
using UnityEngine;
using UnityEngine.UI;
using CanvasRendererMode;

public class CanvasRenderModeSwitcher : MonoBehaviour
{
    [SerializeField] private UIBaseWindow window;
    [SerializeField] private string _renderMode;
    [SerializeField] private bool _turnOnOnEnable;
    
    public void RenderModeSwitchOn()
    {
         MonoSingleton<UIMainController>.Instance.CanvasRendererModeController.ApplyMode(_renderMode, CameraController.Instance.MainCamera);

         if (window != null)
         {
             window.OnWindowClosed += RenderModeSwitchOff;
         }
    }
    
    public void RenderModeSwitchOff()
    {
        if (window != null)
        {
            window.OnWindowClosed -= RenderModeSwitchOff;
        }

        MonoSingleton<UIMainController>.Instance.CanvasRendererModeController.RevertMode();
    }

    public void OnEnable()
    {
        if (_turnOnOnEnable)
        {
            RenderModeSwitchOn();
        }
    }

    public void OnDestroy()
    {
        if (window != null)
        {
            window.OnWindowClosed -= RenderModeSwitchOff;
        }
    }
}
