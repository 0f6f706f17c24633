/*
 * Slider bar with markers placed along it at given values. CreatePart reuses or clones the
 * template under m_Root for each index, sets its value and anchors it at value / m_MaxValue along
 * the chosen axis. Subclasses extend CreatePart and SetData to add sprites or gradient keys per
 * part. Positions use the serialized m_MaxValue, not the maxValue passed to SetData.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class UIProgressBarWithCustomParts : UIProgressBar
{
    [SerializeField]
    protected UIProgressBarPart m_Template;

    [SerializeField]
    protected int m_MinValue;

    [SerializeField]
    protected int m_MaxValue;

    [SerializeField]
    protected RectTransform m_Root;

    [SerializeField]
    protected List<UIProgressBarPart> m_Parts = new List<UIProgressBarPart>();

    public Direction currentDirection;

    #region Nested types

    public enum Direction
    { 
        Vertical,
        Horizontal
    }

    #endregion

    #region Properties

    public int MinValue
    {
        get
        {
            return m_MinValue;
        }
        set
        {
            m_MinValue = value;
        }
    }
    public int CurrentValue
    {
        get
        {
            // Returns 0 while no slider is assigned.
            if (_slider)
                return (int)_slider.value;
            return 0;
        }
        set
        {
            if (value >= _slider.maxValue)
            {
                _slider.value = m_MaxValue;
            }
            else if (value <= _slider.minValue)
            {
                // At or below the minimum the value becomes the slider minimum.
                _slider.value = _slider.minValue;
            }
            else
            {
                _slider.value = value;
            }
        }
    }
    public int MaxValue
    {
        get
        {
            return m_MaxValue;
        }
        set
        {
            m_MaxValue = value;
        }
    }

    #endregion

    #region Methods

    public virtual void CreatePart(int index, int value)
    {
        // Only one part is appended per call, so indexes must be created in order starting from
        // the current count.
        if (index >= m_Parts.Count)
        {
            var part = this.InstantiateClone(m_Template, m_Root, Sibling.SetAsLastSibling);
            m_Parts.Add(part);
        }

        m_Parts[index].SetValue(value);

        var newGo = (RectTransform)m_Parts[index].transform;
        if(currentDirection == Direction.Vertical)
        {
            // Both anchors get the same fraction so the part sits at a single point: value 3 with
            // m_MaxValue 10 gives 0.3 of the height.
            newGo.anchorMin = new Vector2(newGo.anchorMin.x, (float)value / m_MaxValue);
            newGo.anchorMax = new Vector2(newGo.anchorMax.x, (float)value / m_MaxValue);
        }
        else
        {
            newGo.anchorMin = new Vector2((float)value / m_MaxValue, newGo.anchorMin.y);
            newGo.anchorMax = new Vector2((float)value / m_MaxValue, newGo.anchorMax.y);
        }
        // Clears the offset so the part sits exactly on its anchor.
        newGo.anchoredPosition = Vector2.zero;
    }

    #endregion
}
