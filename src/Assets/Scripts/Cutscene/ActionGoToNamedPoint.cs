/*
 * Cutscene action that walks a character to a named point. Start resolves the character, filling
 * in an empty name from the stage owner, and starts the move with the given speed and final
 * facing. Update completes the action once the movement controller stops moving. Finish and
 * ForceFinish both stop the controller before marking the action complete, so ending the action
 * also halts the walk.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using CharacterSystem;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    class ActionGoToNamedPoint : ActionBase
    {
        public string CharacterName;
        public int DirectionToLookAfter;
        public string Target;
        public float Speed;
        public float Time;

        /// <summary>
        /// Held from Start so that Update, Finish and ForceFinish act on the same controller; it is
        /// null when no character was found.
        /// </summary>
        private MovementController _characterMoveController;

        public override void Start()
        {
            base.Start();

            if (ParentStage != null && ParentStage.ActionOwner != null && String.IsNullOrEmpty(CharacterName))
                ParentStage.ActionOwner.TryRenameCharacterName(ref CharacterName);

            var character = MonoSingleton<GameController>.Instance.GetCharacterByName(CharacterName);

            // With no such character there is nothing to move, so the action completes right away.
            if (character == null)
            {
                Finish();
                return;
            }

            _characterMoveController = character.MovementController;

            _characterMoveController.MoveToTarget(Target, Speed, DirectionToLookAfter, false);
        }

        public override void Finish()
        {
            if (_characterMoveController != null)
                _characterMoveController.Stop();
            
            base.Finish();
        }

        public override void ForceFinish()
        {
            if (_characterMoveController != null)
                _characterMoveController.Stop();
            
            base.ForceFinish();
        }

        public override void Update()
        {
            // A null controller is treated as done as well, so Update finishes the action instead
            // of waiting.
            if (_characterMoveController == null || !_characterMoveController.IsMoving)
                Finish();
        }

        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);

            var localName = string.Empty;
            var value = string.Empty;

            try
            {
                // The first Read steps past the action's own element, so only its child elements
                // are treated as settings.
                subtree.MoveToContent();
                while (subtree.Read())
                {
                    if (subtree.NodeType != XmlNodeType.Element)
                        continue;

                    localName = subtree.Name;

                    // Moves onto the element's text so Value holds that text; element names not
                    // listed below are ignored.
                    subtree.Read();
                    value = subtree.Value;

                    switch (localName)
                    {
                        case "pointname":
                            Target = value;
                            break;
                        case "character":
                            CharacterName = value;
                            break;
                        case "directiontolookafter":
                            // Convert.ToInt32 throws on non-integer text; the catch logs the
                            // element name and text, and ReadXml returns false.
                            DirectionToLookAfter = Convert.ToInt32(value);
                            break;
                        // Time and speed are read as floats, so fractional values such as "1.5"
                        // can be given.
                        case "time":
                            Time = Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        // Speed and time use the invariant culture, so a dot is the decimal
                        // separator whatever the device locale.
                        case "speed":
                            Speed = Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "donotwaitforfinish":
                            DoNotWaitForFinish = Convert.ToBoolean(value);
                            break;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                Debug.LogErrorFormat("{0} {1}", localName, value);
            }

            return false;
        }
    }
}
