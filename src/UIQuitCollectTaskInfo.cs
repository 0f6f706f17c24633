/*
 * Runs the base goal update, then overwrites the counter with the configurable format, for example
 * "3/10".
 */
using UnityEngine;

public class UIQuitCollectTaskInfo : UICollectTaskInfo
{
    public string _format = "{0}/{1}";
    public override void SetData(int count, int need)
    {
        base.SetData(count, need);

        Counter.text = string.Format(_format, count, need);
    }
}
