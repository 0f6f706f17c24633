/*
 * Switches characters to given skins for each entry whose quest is complete, then finishes.
 * Entries whose quest is in any other state leave that character's skin as it is.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using CharacterSystem;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Pairs a character with the skin to apply and the quest that gates it.
    /// </summary>
    [Serializable]
    public class SkinQuestData
    {
        public string characterName;
        public string skinName;
        public string questId;
    }

    [Serializable] [NodeGroup("Character")]
    public class SetSkinByQuestNode : ActionNode
    {
        public List<SkinQuestData> skinDatas = new List<SkinQuestData>();

        public SetSkinByQuestNode() : base()
        {

        }

        public override void Start()
        {
            base.Start();

            // Entries run in list order, so for one character the last matching entry sets the
            // final skin.
            foreach (var data in skinDatas)
            {
                BaseCharacter character = GameController.Instance.GetCharacterByName(data.characterName);
                Quest quest = QuestSystem.Instance.GetQuestByName(data.questId);
                if(quest.Status == Quest.State.Complete)
                {
                    character.SetSkin(data.skinName);
                }
            }

            Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            // Skipping reruns Start, so completed-quest skins are still applied.
            Start();
        }
    }
}
