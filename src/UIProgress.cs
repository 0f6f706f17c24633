 /*
  * Common contract for progress views: show needValue out of maxValue.
  */
 using UnityEngine;

public abstract class UIProgress : MonoBehaviour
{
    public abstract void SetData(int maxValue, int needValue, int oldValue = 0, bool needAnimation = true, bool isFull = false);
}
