/*
 * Update sets the state true when the invite-friends switch in the game settings equals
 * EnableInviteFriends.
 */
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    public class InviteFriendsEnabledConditionNode : ConditionNode
    {
        public bool EnableInviteFriends;
        
        public override void Update()
        {
            _state = ResourceManager.GetGameSettings().inviteFriendsSettings.enableInviteFriends == EnableInviteFriends;
        }
    }
}
