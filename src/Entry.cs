/*
 * On Android only, this calls GplayServices.InitAndConnect(false, null) in Start, and on other
 * platforms it does nothing.
 */
using Assets.Scripts.Core;
using UnityEngine;

public class Entry : MonoBehaviour
{
    private void Start()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            GplayServices.InitAndConnect(false, null);
        }
    }
}
