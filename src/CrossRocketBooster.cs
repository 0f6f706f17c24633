/*
 * Holds two inspector-set object arrays, rockets and trails, with no behaviour.
 */
using UnityEngine;

public class CrossRocketBooster : MonoBehaviour
{
    public GameObject[] rockets, rocketsTrail;
}
