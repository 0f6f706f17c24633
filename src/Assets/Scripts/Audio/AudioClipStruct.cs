/*
 * Serializable pair of strings naming an audio container and a clip.
 */
namespace Assets.Scripts.Audio
{
    [System.Serializable]
    public struct AudioClipStruct
    {
        [AudioDatabaseName]
        public string containerName;
        public string clipName;
    }
}
