/*
 * Overlay rule asset: Need decides per cell whether the view prefab is shown.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Match3Engine.NewCreator
{
    public abstract class OverlayItem : ScriptableObject
    {
        public UIOverlayItem view;

        public abstract bool Need(Match3Level.CellData cellData);
    }
}
