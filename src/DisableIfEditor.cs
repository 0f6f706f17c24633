/*
 * MonoBehaviour whose Start method has an empty body.
 */
using UnityEngine;

public class DisableIfEditor : MonoBehaviour
{
    void Start()
    {
    }
}
