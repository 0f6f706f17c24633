/*
 * Component exposing a single public flag, isShowIcon, for other code to read.
 */
using UnityEngine;

public class RewardDisplaySettings : MonoBehaviour {

	public bool isShowIcon;
}
