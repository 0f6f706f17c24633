using System;
using CharacterSystem;
using UnityEngine;
using Assets.Scripts.Cutscene;


namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Action which adds character to the scene and, if it did not exist before, removes it again when finished
    /// </summary>
    public class PreviewCharacterNode : AddCharacterNode
    {
        bool hasCharacterAtStart;

        public PreviewCharacterNode() : base()
        {
        }

        public override void Start()
        {
            // Checked before base.Start adds the character, otherwise it would always look
            // present.
            hasCharacterAtStart = GameController.Instance.GetCharacterByName(characterName, false) != null;
            base.Start();
        }

        public override void Finish()
        {
            base.Finish();

            // Only characters this node brought in are removed, queued after the current chain.
            if (!hasCharacterAtStart)
            {
                Assets.Scripts.Cutscene.RemoveCharacterNode removeCharacterAction = ScriptableObject.CreateInstance<Assets.Scripts.Cutscene.RemoveCharacterNode>();
                removeCharacterAction.characterName = characterName;
                ActionManager.Instance.AddNodeAtFinish(removeCharacterAction);
            }
        }
    }
}
