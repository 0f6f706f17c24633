/*
 * Plays the emitter's sound when the heart count increases while the component is enabled; with
 * onlyFull set, it plays only when the increase reaches the hearts limit.
 */
using UnityEngine;

namespace Assets.Scripts.Audio
{
    public class HeartsAudioEmitter : AudioEmitter
    {
        public bool onlyFull = true;

        private void OnHeartsChanged(ValueChangedArgs<int> args)
        {
            if(args.New > args.Old)
            {
                // With a limit of 5, going from 4 to 5 plays and going from 3 to 4 does not.
                if (onlyFull && !GameController.Instance.IsHeartsLimitReached())
                    return;
                
                PlayUISound();
            }
        }

        private void OnEnable()
        {
            GameController.Instance.HeartsChanged += OnHeartsChanged;

        }

        private void OnDisable()
        {
            if (GameController.HasInstance)
                GameController.Instance.HeartsChanged -= OnHeartsChanged;
        }
    }
}
