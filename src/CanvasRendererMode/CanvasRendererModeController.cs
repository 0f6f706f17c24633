/*
 * Keeps at most one canvas mode active at a time. ApplyMode looks up a mode by id in the settings
 * asset and applies it only while none is active, and RevertMode restores the active mode and
 * clears it.
 */
using UnityEngine;

namespace CanvasRendererMode
{
    public class CanvasRendererModeController : MonoBehaviour
    {
        [SerializeField] private CanvasRendererModeSettings settings;

        public CanvasRendererModeSettings Settings => settings;
        public CanvasRendererMode CurrentMode { get; set; }

        public virtual void ApplyMode(string id, Camera camera)
        {
            if (CurrentMode != null)
                return;
            // An unknown id leaves CurrentMode null and the canvas untouched.
            var mode = settings.Modes.Find(x => x.id == id);

            if (mode != null)
            {
                CurrentMode = mode;
                CurrentMode.ApplyMode(camera);
            }
        }

        public virtual void RevertMode()
        {
            if (CurrentMode != null)
            {
                CurrentMode.RevertMode();
                CurrentMode = null;
            }
        }
    }
}
