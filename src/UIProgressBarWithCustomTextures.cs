/*
 * Segmented bar drawn by a ComplexImage made of sprite parts. Each created part whose index falls
 * inside _initialSprites also records a SpritePart that uses that sprite and fills to value /
 * m_MaxValue. SetData updates the slider, then gives the image a copy of this list, or only the
 * full sprite part when isFull is set.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using ComplexImage = UnityEngine.UI.ComplexImage;
using SpritePart = UnityEngine.UI.ComplexImage.SpritePart;

public class UIProgressBarWithCustomTextures : UIProgressBarWithCustomParts
{
    [SerializeField]
    protected ComplexImage m_ComplexImage;

    [SerializeField]
    protected List<SpritePart> m_SpriteParts;

    [SerializeField]
    protected SpritePart m_FullSpritePart;


    public List<SpritePart> SpriteParts
    {
        get
        {
            return m_SpriteParts;
        }
        set
        {
            m_SpriteParts = value;
        }
    }

    public SpritePart FullSpritePart
    {
        get
        {
            return m_FullSpritePart;
        }
        set
        {
            m_FullSpritePart = value;
        }
    }


    [SerializeField] private Sprite[] _initialSprites;

    #region Methods

    public override void CreatePart(int index, int value)
    {
        base.CreatePart(index, value);

        if (m_SpriteParts == null)
        {
            m_SpriteParts = new List<UnityEngine.UI.ComplexImage.SpritePart>();
        }

        if (index < _initialSprites.Length)
        {
            SpritePart spritePart = new SpritePart
            {
                fillAmount = (float)value / m_MaxValue,
                sprite = _initialSprites[index]
            };

            // An index equal to the count appends; a lower index replaces the existing entry.
            if (index == m_SpriteParts.Count)
            {
                m_SpriteParts.Add(spritePart);
            }
            else
            {
                m_SpriteParts[index] = spritePart;
            }
        }
    }

    public override void SetData(int maxValue, int needValue, int oldValue, bool needAnimation, bool isFull = false)
    {
        // isFull is handled here rather than by the base bar.
        base.SetData(maxValue, needValue, oldValue, needAnimation, false);
        // This is a new list, so later edits to m_SpriteParts don't change the image's list.
        m_ComplexImage.sprites = new List<UnityEngine.UI.ComplexImage.SpritePart>(m_SpriteParts);

        if (isFull)
        {
            m_ComplexImage.sprites = new List<UnityEngine.UI.ComplexImage.SpritePart>() { m_FullSpritePart };
        }

        if (m_Parts.Count > 1)
        {
            m_Parts[m_Parts.Count - 1].Image.enabled = false;
        }
    }
    #endregion
}
