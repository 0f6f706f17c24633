/*
 * Sends DoAction calls for a slot to the currently selected creator action, and moves the hover
 * state when another action is selected.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
public class CreatorControlAssistant : MonoSingleton<CreatorControlAssistant>
{
    public BaseCreatorAction currentDelegate;

    public void DoAction (CreatorSlot slot) 
    {
        if(currentDelegate)
        {
            currentDelegate.DoAction(slot);
        }
    }


    public void SetDelegate(BaseCreatorAction actionDelegagte)
    {
        if(currentDelegate)
        {
            currentDelegate.DisActiveHover();
        } 

        currentDelegate = actionDelegagte;
        // The new delegate must not be null, since ActiveHover is called on it.
        currentDelegate.ActiveHover();
    }
}
}
