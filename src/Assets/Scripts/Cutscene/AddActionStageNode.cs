/*
 * Action that hands a named stage from an action asset to a character's AI, then finishes at once.
 * It resolves the character, reads the stage, marks it as character-owned with the AI as its
 * action owner, and queues it on the AI. If the character or the stage cannot be found, nothing is
 * queued.
 */
using System;
using Assets.Scripts.Core;
using UnityEngine;
using Object = System.Object;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    [NodeGroup("Character")]
    public class AddActionStageNode : ActionNode
    {
        public string characterName;
        public string idleObject;
        public string stage;
        public bool reset;

        private CharacterSystem.BaseCharacter character;
        private ActionStage actionStage;

        private const string ACTION_SCRIPTABLE_PATH = "ActionsScriptableObjects";

        public AddActionStageNode()
        {
        }

        public override void Start()
        {
            base.Start();
            AddActionStage();
            Finish();
        }

        void AddActionStage()
        {
            var newCharacterName = characterName;
            // The owner may substitute a name only when characterName is empty.
            if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(characterName))
            {
                ParentStage.ActionOwner.TryRenameCharacterName(ref newCharacterName);
            }

            character = GameController.Instance.GetCharacterByName(newCharacterName, true);
            if (character != null)
            {
                actionStage = ReadActionStageFromAsset(idleObject, stage);
                if (actionStage == null)
                {
                    return;
                }
                // Sets both weights to 1, replacing the BaseWeight set while reading.
                actionStage.BaseWeight = 1; actionStage.Weight = 1;
                character.CharacterAI.AddStageToActionQueue(actionStage, reset);
            }
        }

        private ActionStage ReadActionStageFromAsset(string idleObjectName, string stageName)
        {
            var asset = AssetBundlesLoader.Instance.GetActionAsset(ACTION_SCRIPTABLE_PATH, idleObjectName, "settings");
            if (asset == null)
            {
                return null;
            }
            ActionStage returnStage;
            // A null stage, or any exception while setting it up, is logged and yields null; this
            // relies on the character field assigned just before the call.
            try
            {
                returnStage = asset.GetStageByName(stageName);
                returnStage.Owner = ActionStage.StageType.Character;
                returnStage.ActionOwner = character.CharacterAI;
                // Weight 0 falls back to 1; for example, Weight 4 gives BaseWeight 4.
                returnStage.BaseWeight = returnStage.Weight != 0 ? returnStage.Weight : 1;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
                return null;
            }
            return returnStage;
        }
    }
}
