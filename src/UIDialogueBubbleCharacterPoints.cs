/*
 * A map-attached element that follows a character at its dialogue offset while shown. It has an
 * optional Spots child that can be toggled on its own.
 */
using CharacterSystem;
using UnityEngine;

public class UIDialogueBubbleCharacterPoints : UIMapAttachedElement
{
    private Transform _character;
    public GameObject Spots;

    public void Show(BaseCharacter baseCharacterController)
    {
        _character = baseCharacterController.transform;
        SetTarget(baseCharacterController.transform, baseCharacterController.dialogueOffset);
        gameObject.SetActive(true);
    }

    [ContextMenu("Run")]
    public void TestBubble()
    {
        
    }

    public void Hide()
    {
        _character = null;
        gameObject.SetActive(false);
    }

    public void EnableSpots(bool value)
    {
        // A missing Spots object is ignored. The check compares activeInHierarchy, so while a
        // parent is inactive, a false value counts as already matching.
        if(Spots == null || Spots.activeInHierarchy == value)
        {
            return;
        }

        Spots.SetActive(value);
    }
}
