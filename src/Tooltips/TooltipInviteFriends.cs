/*
 * Tooltip for players logged in to Facebook that tries to open the invite-friends dialog, and can
 * also be run from the context menu.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Tooltips
{
    [NodeGroup("Tooltips")]
    public class TooltipInviteFriends : TooltipFacebookLoggedIn
    {
        [ContextMenu("Show")]
        public override void Show()
        {
            FacebookActions.TryOpenInviteFriends();
        }
    }
}
