/*
 * For each entry, sets the character's skin when the named quest is complete, then finishes at
 * once. ForceFinish runs the base ForceFinish and then the whole Start again, including Finish.
 */
using UnityEngine;
using CharacterSystem;
using System.Collections.Generic;

namespace Assets.Scripts.Cutscene
{
	using Assets.Scripts.Quests;

	public class ActionSetSkinByQuests : ActionBase
	{
		public List<SkinQuestData> skinDatas = new List<SkinQuestData>();

		public override void Start()
		{
			base.Start();

			foreach(var skinData in skinDatas) {
				BaseCharacter character = MonoSingleton<GameController>.Instance.GetCharacterByName(skinData.characterName);
				Quest quest = MonoSingleton<QuestSystem>.Instance.GetQuestByName(skinData.questId);
				if (quest.Status == Quest.State.Complete) {
					character.SetSkin(skinData.skinName);
				}
			}

			Finish();
		}

		public override void ForceFinish()
		{
			base.ForceFinish();

			Start();
		}
	}
}
