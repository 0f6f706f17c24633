/*
 * Base node for tooltips: subclasses decide when they may show and how they are shown.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Tooltips
{
    public abstract class TooltipData : Node
    {
        public abstract bool IsReady();

        public abstract void Show();
    }
}
