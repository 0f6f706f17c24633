/*
 * Plays the emitter's sound when the configured soft currency rises, e.g. 10 to 15 plays, while 15
 * to 10 or a change in another currency does not; it listens only while enabled.
 */
using UnityEngine;

namespace Assets.Scripts.Audio
{
    public class CurrencyAudioEmitter : AudioEmitter
    {
        public SoftCurrencyType currency;

        private void OnCurrencyChanged(SoftCurrencyType currencyType, ValueChangedArgs<int> args)
        {
            if(currencyType == currency && args.New > args.Old)
            {
                PlayUISound();
            }
        }

        private void OnEnable()
        {
            // There is no HasInstance check here, so the GameController must exist whenever this
            // component is enabled.
            GameController.Instance.OnCurrencyChanged += OnCurrencyChanged;

        }

        private void OnDisable()
        {
            if(GameController.HasInstance)
                GameController.Instance.OnCurrencyChanged -= OnCurrencyChanged;
        }
    }
}
