/*
 * Plays the configured emitter sound each time the component is disabled.
 */
namespace Assets.Scripts.Audio
{
    public class OnDisableAudioEmitter : AudioEmitter
    {
        private void OnDisable()
        {
            PlayUISound();
        }
    }
}
