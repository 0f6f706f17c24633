/*
 * A serializable response holding a single session string.
 */
namespace Assets.Scripts.Core.Network
{
    [System.Serializable]
    public class TrackOfflineEventResponseDTO
    {
        public string session;
    }
}
