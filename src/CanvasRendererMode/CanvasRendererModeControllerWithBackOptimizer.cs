/*
 * Adds background-optimizer control to the canvas mode controller: applying a mode disables the
 * optimizer and reverting re-enables it, whether or not the base call changed anything.
 */
using BackOptimizer;

namespace CanvasRendererMode
{
    public class CanvasRendererModeControllerWithBackOptimizer : CanvasRendererModeController
    {
        public override void ApplyMode(string id, UnityEngine.Camera camera)
        {
            base.ApplyMode(id, camera);
            if (BackgroundOptimizer.instance != null)
            {
                BackgroundOptimizer.instance.Disable();
            }
        }

        public override void RevertMode()
        {
            base.RevertMode();
            if (BackgroundOptimizer.instance != null)
            {
                BackgroundOptimizer.instance.Enable();
            }
        }
    }
}
