/*
 * Segmented progress bar. Init instantiates one part per threshold in points, lays the parts side
 * by side by accumulating their widths, and gives each part the range from the previous threshold
 * to its own. SetData feeds the new value to the parts in order, waiting for each to report
 * IsChecked before moving on, and forwards all arguments to an optional second bar. The
 * context-menu methods build a sample bar and step the value up from lastValue.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class UIMultiProgressBarController : UIProgress
{
    [SerializeField]
    protected UIProgressBarWithEndPart startPart;
    [SerializeField]
    protected UIProgressBarWithEndPart middlePart;
    [SerializeField]
    protected UIProgressBarWithEndPart endPart;
    [SerializeField]
    protected UIProgress anotherBar;
    
    protected List<int> _points;
    protected List<UIProgressBarWithEndPart> parts;
    private int lastValue;

    public virtual void Init(List<int> points, int value)
    {
        _points = points;
        GenerateParts();
        InitParts(value);
    }

    protected virtual void GenerateParts()
    {
        parts = new List<UIProgressBarWithEndPart>();

        UIProgressBarWithEndPart partTemplate;
        var width = 0f;
        for (var i = 0; i < _points.Count; i++)
        {
            // The first part uses the start template, the last the end template and the rest the
            // middle one; a single point yields only a start part.
            if (i == 0)
            {
                partTemplate = startPart;
            }
            else if (i == _points.Count - 1)
            {
                partTemplate = endPart;
            }
            else
            {
                partTemplate = middlePart;
            }
            
            var part = Instantiate(partTemplate, base.transform);
            parts.Add(part);
            part.transform.localPosition = new Vector3(width, 0, 0);
            width += part.Width;
        }
    }

    protected virtual void InitParts(int needValue)
    {
        lastValue = needValue;
        // Ranges begin at 0 for the first part, e.g. points {10, 15, 30, 60} give 0-10, 10-15,
        // 15-30 and 30-60.
        parts[0].Init(0, _points[0], needValue);
        for (var i = 1; i < parts.Count; i++)
        {
            parts[i].Init(_points[i - 1], _points[i], needValue);
        }
    }

    public override void SetData(int maxValue, int needValue, int oldValue, bool needAnimation, bool isFull = false)
    {
        // Only the needed value reaches the parts; maxValue, oldValue and the flags are used only
        // by anotherBar.
        StartCoroutine(SetDataRoutine(needValue));
        if (anotherBar)
        {
            anotherBar.SetData(maxValue, needValue, oldValue, needAnimation, isFull);
        }
   }

    protected virtual IEnumerator SetDataRoutine(int value)
    {
        lastValue = value;
        for (var i = 0; i < parts.Count; i++)
        {
            parts[i].SetData(0, value, 0, true);
            yield return new WaitUntil(() => { return parts[i].IsChecked; });
        }
        yield return null;
    }

    [ContextMenu("TestCreate")]
    public void TesCreatet()
    {
        List<int> points = new List<int> { 10, 15, 30, 60 };
        Init(points, 5);
    }

    [ContextMenu("TestSet1")]
    public void TesSet1()
    {
        SetData(0, lastValue + 1, 0, true, false);
    }
    [ContextMenu("TestSet2")]
    public void TesSet2()
    {
        SetData(0, lastValue + 2, 0, true, false);
    }

    [ContextMenu("TestSet5")]
    public void TesSet5()
    {
        SetData(0, lastValue + 5, 0, true, false);
    }

    [ContextMenu("TestSet10")]
    public void TesSet10()
    {
        SetData(0, lastValue + 10, 0, true, false);
    }
}
