/*
 * Condition that compares an Animator bool parameter with an expected value. Each Update resolves
 * the target again, first as a character and otherwise as the first animation object with that
 * name. It stores whether the parameter equals Value, and GetState returns that stored result.
 */
using System;
using System.Xml;
using UnityEngine;
using Assets.Scripts.Cutscene;
using CharacterSystem;
using System.Collections.Generic;

namespace Assets.Scripts.Cutscene
{
    class ActionConditionAnimatorBool : ActionConditionBase
    {
        public string CharacterName;
        public string Animation;
        public bool Value;

        private BaseCharacter character;

        public override void Update()
        {
            // An empty name is passed by ref to the stage owner, which may fill it in; once it is
            // filled, later Updates skip this step.
            if (ParentStage != null && ParentStage.ActionOwner != null && String.IsNullOrEmpty(CharacterName))
                ParentStage.ActionOwner.TryRenameCharacterName(ref CharacterName);

            character = MonoSingleton<GameController>.Instance.GetCharacterByName(CharacterName);

            if (character != null)
            {
                // For example, with Value false and the parameter false on the Animator, the state
                // becomes true.
                _state = character.AnimController.Animator.GetBool(Animation) == Value;
            }
            else
            {
                // If no character matches, only the first animation object found is checked; with
                // none found, the previous result stays unchanged.
                var animationObjects = new List<AnimationObject>();
                animationObjects = MonoSingleton<GameController>.Instance.GetAnimationObjectByName(CharacterName);

                if (animationObjects.Count > 0)
                {
                    _state = animationObjects[0].AnimController.Animator.GetBool(Animation) == Value;
                }
            }

        }

        public override bool ReadXml(XmlReader subtree, ActionStage parent)
        {
            base.ReadXml(subtree, parent);

            var localName = string.Empty;
            var value = string.Empty;

            try
            {
                subtree.MoveToContent();
                while (subtree.Read())
                {
                    if (subtree.NodeType != XmlNodeType.Element)
                        continue;

                    localName = subtree.Name;

                    subtree.Read();
                    value = subtree.Value;

                    switch (localName)
                    {
                        case "character":
                            CharacterName = value;
                            break;
                        case "animation":
                            Animation = value;
                            break;
                        case "value":
                            Value = Convert.ToBoolean(value);
                            break;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }

            return false;
        }
    }
}
