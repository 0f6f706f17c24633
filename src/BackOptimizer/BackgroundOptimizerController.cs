/*
 * Drives the optimizer from window events: it fades the snapshot in when an opening leaves two
 * windows active and out when a close finds one active, ignoring windows with PreventQueue set.
 * The camera comes from CameraController when one exists, otherwise from the base lookup.
 */
using UnityEngine;
using BackOptimizer;

namespace BackOptimizer
{
    /// <summary>
    /// Hooks the optimizer to window events from UIMainController; subscriptions are removed on the
    /// first event after this object has been destroyed.
    /// </summary>
    public class BackgroundOptimizerController : BackgroundOptimizer
    {
        protected override void Awake()
        {
            base.Awake();
            UIMainController.OnWindowOpened += OnWindowOpened;
            UIMainController.OnWindowClosed += OnWindowClosed;
        }
        
        /// <summary>
        /// Unity's overloaded == makes a destroyed component compare equal to null, so the static
        /// events, which still hold delegates to this object, are detached on their next firing.
        /// </summary>
        private bool UnsubscribeIfDestroyed()
        {
            if (this != null)
            {
                return false;
            }
            UIMainController.OnWindowOpened -= OnWindowOpened;
            UIMainController.OnWindowClosed -= OnWindowClosed;
            return true;
        }

        private void OnWindowClosed(UIBaseWindow obj)
        {
            if (UnsubscribeIfDestroyed())
            {
                return;
            }

            if (obj.PreventQueue)
            {
                return;
            }

            // Closing is not gated by the disable counter, so a close can still fade the snapshot
            // out while disabled.
            if (MonoSingleton<UIMainController>.Instance.ActiveWindowsCount == 1)
            {
                TurnOff();
            }
        }

        private void OnWindowOpened(UIBaseWindow obj)
        {
            if (UnsubscribeIfDestroyed())
            {
                return;
            }

            if (disabled > 0)
            {
                return;
            }
            
            if (obj.PreventQueue)
            {
                return;
            }
            if (MonoSingleton<UIMainController>.Instance.ActiveWindowsCount == 2)
            {
                TurnOn();
            }
        }

        protected override Camera GetCamera()
        {
            if (CameraController.Instance != null)
            {
                return CameraController.Instance.MainCamera;
            }
            return base.GetCamera();
        }
    }
}
