/*
 * MonoBehaviour whose Start and Update methods have empty bodies.
 */
using Spine.Unity;
using UnityEngine;

public class UIPlaySpineAnimation : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
