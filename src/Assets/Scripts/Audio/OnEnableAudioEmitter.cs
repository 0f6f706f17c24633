/*
 * Plays the configured emitter sound each time the component is enabled.
 */
namespace Assets.Scripts.Audio
{
    public class OnEnableAudioEmitter : AudioEmitter
    {
        private void OnEnable()
        {
            PlayUISound();
        }
    }
}
