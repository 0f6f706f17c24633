/*
 * Turns a named character's shadow on or off according to `state`, then finishes immediately. A
 * missing character or shadow is skipped.
 */
using System;

namespace Assets.Scripts.Cutscene
{
	[Serializable]
	[NodeGroup("Character")]
	public class CharacterShadowNode : ActionNode
	{
		public string characterName;

		public bool state;

		public override void Start()
		{
			base.Start();
			Set();
			Finish();
		}

		private void Set()
		{
			CharacterSystem.BaseCharacter characterByName = MonoSingleton<GameController>.Instance.GetCharacterByName(characterName, true);
			if (characterByName == null)
			{
				return;
			}
			// Passing true includes inactive children, so a shadow that is currently hidden can
			// still be found and switched back on.
			CharacterShadow componentInChildren = characterByName.GetComponentInChildren<CharacterShadow>(true);
			if ((bool)componentInChildren)
			{
				componentInChildren.SetActive(state);
			}
		}
	}
}
