/*
 * Switches named objects on and off: enabling this component hides every listed object, and
 * SetActiveGameObject sets the state of each entry whose name matches. Entries with a null object
 * are skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnimationObjectsActivator : MonoBehaviour
{
    [Serializable]
    public struct AnimationObjectData
    {
        public string animName;     
        public GameObject gObject;
    }

    public List<AnimationObjectData> animObjects;

    public bool OnlyOneObjActive = true;

    public void OnEnable()
    {
        foreach(AnimationObjectData animData in animObjects)
        {
            if(animData.gObject == null) continue;

            animData.gObject.SetActive(false);
        }
    }

    public void SetActiveGameObject(string animName, bool isActive)
    {
        foreach (AnimationObjectData animData in animObjects)
        {
            if (animData.gObject == null) continue;

            // In exclusive mode every listed object is hidden first, so at most the matching
            // entries stay visible; calling with isActive false hides them all.
            if (OnlyOneObjActive)
            {
                animData.gObject.SetActive(false);
            }
            if (animData.animName.Equals(animName))
            {                
                animData.gObject.SetActive(isActive);
            }            
        }
    }
}
