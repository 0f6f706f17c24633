/*
 * Exposes two public hooks: one raises OnComplete through EventHelper.SafeCall, and the other
 * destroys the whole GameObject.
 */
using System;
using UnityEngine;


public class SpawnBox : MonoBehaviour
{
    public event Action OnComplete;

    public void OnCompleteAnimationEvent()
    {
        EventHelper.SafeCall(OnComplete);
    }
    public void OnDestroyAnimationEvent()
    {
        Destroy( gameObject );
    }
}
