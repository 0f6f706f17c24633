/*
 * Holds the three state objects for one day tab of the task window.
 */
using UnityEngine;

public class ZooPartyToogleView : MonoBehaviour
{
	public GameObject tabActive;
	public GameObject tabDisable;
	public GameObject tabLocked;
}
