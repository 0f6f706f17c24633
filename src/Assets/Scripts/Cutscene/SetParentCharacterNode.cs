/*
 * Attaches a named character to, or detaches it from, an attach point managed by an AttachManager.
 * The manager is taken from the parent character, or, when no character has that name, from the
 * first animation object with it. Start carries out the chosen operation and finishes at once. The
 * node does not wait for the move that Attach or Detach makes at the given speed and ease.
 * ForceFinish only calls the base, so a skipped node neither attaches nor detaches.
 */
using System;
using CharacterSystem.Attach;
using CharacterSystem;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [Serializable][NodeGroup("Character")]
    public class SetParentCharacterNode : ActionNode
    {
        public string characterName;
        public string parentCharacterName;

        public ParentType parentType;
        public int attachPointIndex;
        [Tooltip("Local position for attach and world position for detach")]
        public Vector3 position;
        [Tooltip("Ignore position and use Current Character Position")]
        public bool useCurrentPosition;
        public float speed;
        public Ease ease = Ease.Linear;
        [Tooltip("-1 - current\n0 - S\n1 - SW\n2 - W\n3 - NW\n4 - N\n5 - NE\n6 - E\n7 - SE")]
        public int direction = -1;
        /// <summary>
        /// Applies to both directions. Attaching turns the movement controller off and detaching
        /// turns it back on, so paired nodes should use the same setting.
        /// </summary>
        public bool disableMovementController = true;

        public SetParentCharacterNode() { }

        public override void Start()
        {
            base.Start();

            switch (parentType)
            {
                case ParentType.Parent: SetParent(); break;
                case ParentType.Unparent: ClearParent(); break;
            }

            // Finishes without waiting for the attach or detach move to complete.
            Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
        }
        private void SetParent()
        {
            AttachManager attachManager = null;
            BaseCharacter character = GameController.Instance.GetCharacterByName(characterName);
            BaseCharacter parentCharacter = GameController.Instance.GetCharacterByName(parentCharacterName);

            // A character name wins over an animation object with the same name.
            if (parentCharacter != null)
            {
                attachManager = parentCharacter.GetComponent<AttachManager>();
            }
            else
            {
                var objects = GameController.Instance.GetAnimationObjectByName(parentCharacterName);
                if (objects.Count > 0)
                {
                    attachManager = objects[0].GetComponent<AttachManager>();
                }
            }

            // Without a manager, nothing about the character changes: no facing, no movement
            // controller change, no attach.
            if (attachManager == null)
            {
                Debug.Log("AttachManager is empty, please add AttachManager to parentCharacter " + parentCharacterName);
                return;
            }

            Vector3 pos = position;
            // The character's current world position replaces the configured one.
            if (useCurrentPosition)
            {
                pos = character.transform.position;
            }

            // The facing is set before the movement controller is disabled.
            character.MovementController.SetDirection(direction);

            if(disableMovementController)
                character.MovementController.enabled = false;

            attachManager.Attach(attachPointIndex, character.transform, pos, speed, ease);
        }

        private void ClearParent()
        {
            AttachManager attachManager = null;
            BaseCharacter character = GameController.Instance.GetCharacterByName(characterName);
            BaseCharacter parentCharacter = GameController.Instance.GetCharacterByName(parentCharacterName);

            if (parentCharacter != null)
            {
                attachManager = parentCharacter.GetComponent<AttachManager>();
            }
            else
            {
                var objects = GameController.Instance.GetAnimationObjectByName(parentCharacterName);
                if (objects.Count > 0)
                {
                    attachManager = objects[0].GetComponent<AttachManager>();
                }
            }

            if (attachManager == null)
            {
                Debug.Log("AttachManager is empty, please add AttachManager to parentCharacter " + parentCharacterName);
                return;
            }

            // When detaching, this is used as the world position the character is moved to.
            Vector3 pos = position;
            if (useCurrentPosition)
            {
                pos = character.transform.position;
            }

            // The controller is re-enabled first, so SetDirection below runs on an active
            // controller.
            if(disableMovementController)
                character.MovementController.enabled = true;

            character.MovementController.SetDirection(direction);
            attachManager.Detach(character.transform, pos, speed, ease);
        }


        /// <summary>
        /// Picks which of SetParent and ClearParent Start runs.
        /// </summary>
        public enum ParentType
        {
            Parent,
            Unparent
        }
    }
}
