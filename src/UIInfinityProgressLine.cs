/*
 * A progress line over the value window from minStartValue to maxStartValue. SetData makes the
 * target relative to that window for the base line. Element states and numbers are applied once
 * the line renderer has points to draw.
 */
using System.Collections;
using System.Collections.Generic;

public class UIInfinityProgressLine : UIProgressLine
{
    protected int minStartValue;
    protected int maxStartValue;

    protected override void SetElementsState()
    {
        StartCoroutine(WaitUntilReady());
    }

    IEnumerator WaitUntilReady()
    {
        // Waits across frames for renderer points, then numbers each element from minStartValue
        // and hands the element transforms to the layout.
        yield return new UnityEngine.WaitUntil(() => layout.lineRenderer.PointsToDraw > 0);
        var transforms = new List<UnityEngine.Transform>();
        for (int i = 0; i < elements.Count; i++)
        {
            int state = State(i, needValue);
            elements[i].SetState(state, i + minStartValue);
            transforms.Add(elements[i].transform);
        }

        layout.Childrens = transforms;
    }    

    public void SetData(int needValue, int minStartValue, int maxStartValue)
    {
        this.minStartValue = minStartValue;
        this.maxStartValue = maxStartValue;
        // The element count is the inclusive range size and the target becomes relative. For
        // example, min 10, max 14 and need 12 give 5 elements and a need of 2, and the elements
        // are numbered 10 to 14.
        base.SetData(maxStartValue - minStartValue + 1, needValue - minStartValue, 0, false, false);
        layout.lineRenderer.SetVerticesDirty();
    }
}
