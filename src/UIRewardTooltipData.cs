/*
 * Holds an index and a target Transform for a reward tooltip.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRewardTooltipData : MonoBehaviour
{
    public int index;
    public Transform target;
}
