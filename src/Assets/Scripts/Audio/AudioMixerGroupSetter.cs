/*
 * Routes an AudioSource into the music or SFX mixer group chosen by type, once at Start or on
 * demand from the context menu. Set returns false when the source or AudioManager is missing, and
 * subclasses use that to stop early.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Assets.Scripts.Audio
{
    public class AudioMixerGroupSetter : MonoBehaviour
    {
        public AudioSource audioSource;

        public AudioMixerGroupType type;

        public void Start()
        {
            Set();
        }

        public virtual bool Set()
        {
            if (audioSource == null)
                return false;

            if (!AudioManager.HasInstance)
                return false;

            audioSource.outputAudioMixerGroup = AudioManager.Instance.GetMixer(type);
            return true;
        }

        [ContextMenu("Set")]
        public void SetContextMenu()
        {
            Set();
        }
    }
}
