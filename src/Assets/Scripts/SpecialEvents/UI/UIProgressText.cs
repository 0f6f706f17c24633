/*
 * Shows a progress number as text, either set at once or counted from the old value to the new one
 * with a DOTween tween. Every write to Value, including each tween step, rewrites the label.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;

using TMPro;

using UnityEngine;

namespace Assets.Scripts.SpecialEvents.UI
{
    public class UIProgressText : UIProgress
    {
        public TMP_Text text;
        public float duration = 0.6f;
        public Ease ease = Ease.OutExpo;

        /// <summary>
        /// Holds -1 until first set, so DoValueText called before SetData counts from -1.
        /// </summary>
        private int m_value = -1;
        private int Value
        {
            get
            {
                return m_value;
            }
            set
            {
                m_value = value;
                text.text = value.ToString();
            }
        }

        public void DoValueText(int needValue)
        {
            var t = DOTween.To(() => Value, x => Value = x, needValue, duration);
            t.SetEase(ease);
            t.Play();
        }

        public override void SetData(int maxValue, int needValue, int oldValue, bool needAnimation, bool isFull = false)
        {
            if (needAnimation)
            {
                Value = oldValue;
                DoValueText(needValue);
            }
            else
            {
                Value = needValue;
            }
        }
    }
}
