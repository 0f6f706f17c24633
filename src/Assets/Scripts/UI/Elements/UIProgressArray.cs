/*
 * Lets several progress views act as one: SetData passes the same arguments to each element of
 * progresses in order, and an empty array does nothing.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Elements
{
    public class UIProgressArray : UIProgress
    {
        public UIProgress[] progresses;

        public override void SetData(int maxValue, int needValue, int oldValue, bool needAnimation, bool isFull = false)
        {
            var progressesLength = progresses.Length;
            for (int i = 0; i < progressesLength; i++)
            {
                progresses[i].SetData(maxValue, needValue, oldValue, needAnimation, isFull);
            }
        }
    }
}
