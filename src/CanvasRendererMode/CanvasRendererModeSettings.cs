/*
 * An asset holding the list of named canvas modes that CanvasRendererModeController searches by
 * id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CanvasRendererMode
{
    [CreateAssetMenu(menuName = "Scriptable Objects/Canvas/CanvasRendererModeSettings")]
    public class CanvasRendererModeSettings : ScriptableObject
    {
        [SerializeField]
        protected List<CanvasRendererMode> modes = new List<CanvasRendererMode>();

        public List<CanvasRendererMode> Modes => modes;
    }
}
