/*
 * After base click handling, asks the linked MainCharacterAI to start its click action; with no
 * target only the base handling runs.
 */
using UnityEngine;
using UnityEngine.EventSystems;



namespace CharacterSystem
{
    public class CharacterInteract : InteractableObject3D
    {
        public MainCharacterAI targetCharacter;

        public override void OnClick(PointerEventData eventData)
        {
            base.OnClick(eventData);

            if (targetCharacter != null)
                targetCharacter.StartClickAction();
        }
    }
}
