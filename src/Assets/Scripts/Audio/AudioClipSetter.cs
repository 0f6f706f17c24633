/*
 * Extends the mixer-group setup so it also loads a named clip through AudioManager, assigns it to
 * the source, scales the source's volume and starts it when playOnAwake is set.
 */
namespace Assets.Scripts.Audio
{
    public class AudioClipSetter : AudioMixerGroupSetter
    {
        [AudioDatabaseName]
        public string containerName;
        public string clipName;
        public override bool Set()
        {
            if (!base.Set())
                return false;

            var containers = AudioManager.Instance.GetAssetBundleAudioClip(containerName, clipName);

            if (containers == null)
                return false;

            audioSource.clip = containers.GetSource();
            // Each successful Set multiplies the volume again, so a volumeScale of 0.5 applied
            // twice leaves 0.25 of the original.
            audioSource.volume *= containers.volumeScale;

            // The clip is assigned after the source would have started on its own, so a
            // playOnAwake source is started here by hand.
            if(audioSource.playOnAwake)
                audioSource.Play();

            return true;
        }
    }
}
