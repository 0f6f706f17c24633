 /*
  * Segmented bar whose gradient gets one color key per created part. The keys start with the
  * gradient's first key. Part index i adds a key at value / m_MaxValue with the color of original
  * key i + 1, and SetData writes the list back while keeping the alpha keys.
  */
 using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class UIProgressBarWithGradient : UIProgressBarWithCustomParts
{
    [SerializeField]
    protected GradientImage m_GradientImage;

    [SerializeField]
    protected List<GradientColorKey> m_ColorKeys;

    #region Methods

    public override void CreatePart(int index, int value)
    {
        base.CreatePart(index, value);

        var colorKeys = m_GradientImage.gradient.colorKeys;

        if (m_ColorKeys == null)
            m_ColorKeys = new List<GradientColorKey>() { colorKeys[0] };

        if (index < colorKeys.Length - 1)
        {
            GradientColorKey key = new GradientColorKey();
            key.time = (float)value / m_MaxValue;
            key.color = colorKeys[index + 1].color;

            // Skips an identical key so that recreating a part doesn't add it twice.
            if (!m_ColorKeys.Contains(key))
            {
                m_ColorKeys.Add(key);
            }
        }
    }

    public override void SetData(int maxValue, int needValue, int oldValue, bool needAnimation, bool isFull = false)
    {
        base.SetData(maxValue, needValue, oldValue, needAnimation, false);
        m_GradientImage.gradient.SetKeys(m_ColorKeys.ToArray(), m_GradientImage.gradient.alphaKeys);
    }

    #endregion
}
