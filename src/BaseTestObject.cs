/*
 * Base for debug controls: it reads the test flag once in Awake and hides the whole object when
 * the flag is off.
 */
using UnityEngine;

public class BaseTestObject : MonoBehaviour
{
    protected bool isTest;

    public virtual void Awake ()
    {
        isTest = ResourceManager.GetGameSettings().IsTest;

        gameObject.SetActive(isTest);
    }
}
