/*
 * Context-menu helper that feeds the inspector values to a progress view's SetData, one frame
 * after the call, through a coroutine.
 */
using System.Collections;

using UnityEngine;

public class UIProgressDebug : MonoBehaviour
{
    public UIProgress progress;

    public int oldValue;

    public int maxValue = 10;

    public int needValue = 5;

    public bool needAnimation = true;

    [ContextMenu("SetData")]
    public void SetData()
    {
        StartCoroutine(SetAfterDelay());
    }

    public IEnumerator SetAfterDelay()
    {
        yield return null;
        progress.SetData(maxValue, needValue, oldValue, needAnimation);
    }
}
