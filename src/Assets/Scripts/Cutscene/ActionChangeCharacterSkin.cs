/*
 * Cutscene step that sets a named character's skin. Start goes straight to Finish, and both Finish
 * and ForceFinish apply the skin before calling their base.
 */
using UnityEngine;
using CharacterSystem;

namespace Assets.Scripts.Cutscene
{
	public class ActionChangeCharacterSkin : ActionBase
	{
		public string characterName;
		public string skinName;

		/// <summary>
		/// Метод из команды Start
		/// </summary>
		public override void Start()
		{
			base.Start();
			Finish();
		}

		public override void ForceFinish()
		{
			ChangeSkin();
			base.ForceFinish();
		}

		public override void Finish()
		{
			ChangeSkin();
			base.Finish();
		}

		/// <summary>
		/// Does nothing when no character with characterName is found.
		/// </summary>
		public void ChangeSkin()
		{
			BaseCharacter character = MonoSingleton<GameController>.Instance.GetCharacterByName(characterName);
			if(character == null) {
				return;
			}

			character.SetSkin(skinName);
		}
	}
}
