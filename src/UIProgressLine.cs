/*
 * Stores the SetData arguments in fields, then runs three steps in order: it grows the element
 * list, gives every element a state and hands their transforms to the layout, and, when enabled,
 * rebuilds the line's gradient. Elements are only ever added, so a later, smaller maxValue keeps
 * the extra ones.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Row of state elements laid along a line whose gradient marks progress.
/// </summary>
public class UIProgressLine : UIProgress
{
    public UILineRendererLayout layout;

    public UIEventStateElement prefab;

    public List<UIEventStateElement> elements = new List<UIEventStateElement>();

    [Header("Gradient")]
    public bool useGradient;

    public Color keyColor;

    public Color key2Color = Color.white;

    protected int maxValue;

    protected int needValue;

    protected int oldValue;

    protected bool needAnimation;

    #region Methods

    /// <summary>
    /// isFull is not read; the three steps read the stored fields, so those fields must be assigned
    /// first.
    /// </summary>
    public override void SetData(int maxValue, int needValue, int oldValue, bool needAnimation, bool isFull = false)
    {
        this.maxValue = maxValue;
        this.needValue = needValue;
        this.oldValue = oldValue;
        this.needAnimation = needAnimation;

        InstantiateElements();
        SetElementsState();
        SetLineRendererGradient();
    }

    protected virtual void InstantiateElements()
    {
        if (elements.Count < maxValue)
        {
            // The starting count is captured because elements.Add raises Count each pass, which
            // would end the loop early.
            int itemsToInstantiate = elements.Count;
            // Creates maxValue - 1 elements in total; with 5 elements and maxValue 8 it adds 2,
            // making 7.
            for (int i = 0; i < (maxValue - itemsToInstantiate - 1); i++)
            {
                UIEventStateElement element = prefab.InstantiateClone(prefab, layout.transform, Sibling.SetAsLastSibling);
                element.gameObject.SetActive(true);
                elements.Add(element);
            }
        }
    }

    protected virtual void SetElementsState()
    {
        List<Transform> childrens = new List<Transform>();

        for (int i = 0; i < elements.Count; i++)
        {
            // States: 2 below needValue, 1 at needValue, 0 above.
            int state = State(i, needValue);
            // The second argument is the 1-based position of the element.
            elements[i].SetState(state, i + 1);
            childrens.Add(elements[i].transform);
        }

        // The layout gets a fresh list in element order on every call.
        layout.Childrens = childrens;
    }

    protected virtual void SetLineRendererGradient()
    {
        if (useGradient)
        {
            // The gradient split point; for example needValue 3 with maxValue 8 gives 0.5.
            // maxValue 2 divides by zero.
            float maxValueOnBar = (float)needValue / (maxValue - 2);
            // Color stays keyColor from 0 to the split point, then blends toward key2Color at 1;
            // the alpha keys follow the same points.
            var gradientColorKey1 = new GradientColorKey(keyColor, 0);
            var gradientColorKey2 = new GradientColorKey(keyColor, maxValueOnBar);
            var gradientColorKey3 = new GradientColorKey(key2Color, 1);
            var gradientAlphaKey1 = new GradientAlphaKey(keyColor.a, 0);
            var gradientAlphaKey2 = new GradientAlphaKey(keyColor.a, maxValueOnBar);
            var gradientAlphaKey3 = new GradientAlphaKey(key2Color.a, 1);

            layout.lineRenderer.Gradient.colorKeys = new GradientColorKey[] { gradientColorKey1, gradientColorKey2, gradientColorKey3 };
            layout.lineRenderer.Gradient.alphaKeys = new GradientAlphaKey[] { gradientAlphaKey1, gradientAlphaKey2, gradientAlphaKey3 };
        }
    }

    /// <summary>
    /// With needValue 3, indexes 0 to 2 give 2, index 3 gives 1 and index 4 gives 0.
    /// </summary>
    public int State(int value, int needValue)
    {
        if (value < needValue)
        {
            return 2;
        }
        else if (value == needValue)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    #endregion
}
