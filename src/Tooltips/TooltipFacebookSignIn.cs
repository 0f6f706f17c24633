/*
 * Tooltip for players not logged in to Facebook; showing it queues the popup window registered as
 * "FacebookSignIn".
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Tooltips
{
    [NodeGroup("Tooltips")]
    public class TooltipFacebookSignIn : TooltipFacebookLoggedFalse
    {
        public override void Show()
        {
            UIFacebookloginPopUp window = MonoSingleton<UIMainController>.Instance.GetWindow<UIFacebookloginPopUp>("FacebookSignIn");
            window.OpenWindowInQueue();
        }
    }
}
