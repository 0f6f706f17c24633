/*
 * A serializable holder for a list of event packs, plus a break session ID and a break event.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Network;

namespace Assets.Scripts.Core.Network
{
    [System.Serializable]
    public class SessionsDTO
    {
        public List<GameServerOfflineEventsPack> Packs;
        public string BreakSid;
        public GameServerOfflineEvent BreakEvent;
    }
} 
