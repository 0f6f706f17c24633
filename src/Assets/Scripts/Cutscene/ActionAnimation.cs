/*
 * Cutscene action that plays a named animation on a character. When no character has that name, it
 * plays the animation on every animation object registered under it instead, and it completes once
 * playback ends. Start resolves the target and starts playback, Update polls for the end, and
 * ReadXml fills the settings from an XML element before any of this runs. If neither a character
 * nor an animation object matches, the action finishes at once inside Start.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Assets.Scripts.Quests;
using CharacterSystem;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    class ActionAnimation : ActionBase
    {
        public string CharacterName;
        public string Animation;
        public int DirectionToLook;
        public bool PlayInReverse;
        /// <summary>
        /// Defaults to one play when the XML gives no playcount element.
        /// </summary>
        public int PlayCount = 1;
        public float Time;
        
        /// <summary>
        /// Set by Start; Update takes the animation-object path when this is null.
        /// </summary>
        private BaseCharacter character;
        private List<AnimationObject> animationObjects;

        public override void Start()
        {
            base.Start();

            // With no name given, the empty name is passed by ref to the stage owner, which may
            // fill it in before the lookup below.
            if (ParentStage != null && ParentStage.ActionOwner != null && String.IsNullOrEmpty(CharacterName))
                ParentStage.ActionOwner.TryRenameCharacterName(ref CharacterName);

            character = MonoSingleton<GameController>.Instance.GetCharacterByName(CharacterName);

            if (character != null)
            {
                // The character turns before playback starts, so the facing given by
                // directiontolookafter is already set while the animation runs.
                character.MovementController.SetDirection(DirectionToLook);
                character.AnimController.PlayAnimation(Animation, Time, PlayCount, PlayInReverse);
            }
            else
            {
                animationObjects = new List<AnimationObject>();
                animationObjects = MonoSingleton<GameController>.Instance.GetAnimationObjectByName(CharacterName);

                // An empty result means nothing can play, so the action completes immediately
                // instead of waiting in Update.
                if (animationObjects.Count > 0)
                {
                    foreach (var animObj in animationObjects)
                    {
                        if (animObj == null) continue;
                        if (animObj.MovementController)
                        {
                            animObj.MovementController.SetDirection(DirectionToLook);
                        }
                        if (animObj.AnimController)
                        {
                            animObj.AnimController.PlayAnimation(Animation, Time, PlayCount, PlayInReverse);
                        }
                    }
                }
                else
                {
                    Finish();
                }
            }
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void Update()
        {
            // A found character finishes on its own controller's end flag; otherwise the list of
            // objects is checked.
            if (character != null)
            {
                if (character.AnimController.isSetAnimationEnd)
                {
                    Finish();
                }
            }
            else if (animationObjects.Count > 0)
            {
                // Returns early while any object is still playing, and null objects or objects
                // without an animation controller do not hold the action back. For example, with
                // three objects where one has ended and two are still playing, Update keeps
                // returning until both of those report the end.
                foreach (var animObj in animationObjects)
                {
                    if (animObj != null && animObj.AnimController != null && !animObj.AnimController.isSetAnimationEnd)
                    {
                        return;
                    }
                }

                Finish();
            }
        }

        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);

            var localName = string.Empty;
            var value = string.Empty;

            try
            {
                // MoveToContent puts the reader on the action's own element, so the first Read
                // steps inside it and that outer element is never treated as a setting.
                subtree.MoveToContent();
                while (subtree.Read())
                {
                    if (subtree.NodeType != XmlNodeType.Element)
                        continue;

                    localName = subtree.Name;

                    // Advances from the element to its text node so Value holds the element's
                    // text; element names not listed below are read and ignored.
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
                        case "directiontolookafter":
                            // Convert.ToInt32 throws on text that is not an integer; the catch
                            // below logs it and ReadXml returns false, keeping any fields already
                            // set.
                            DirectionToLook = Convert.ToInt32(value);
                            break;
                        case "playcount":
                            PlayCount = Convert.ToInt32(value);
                            break;
                        case "playinreverse":
                            // Convert.ToBoolean accepts "true" or "false" in any letter case;
                            // other text throws and ends parsing.
                            PlayInReverse = Convert.ToBoolean(value);
                            break;
                        // Parsed with the invariant culture, so a dot is the decimal separator
                        // whatever the device locale.
                        case "time":
                            // The text is read as a float, so fractional times such as "1.5"
                            // can be given.
                            Time = Convert.ToSingle(value, CultureInfo.InvariantCulture);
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
