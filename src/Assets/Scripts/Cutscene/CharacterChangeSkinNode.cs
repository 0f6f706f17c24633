/*
 * Applies a skin to a named character when the step completes. ChangeSkin runs before the base
 * call in both Finish and ForceFinish, so either completion path applies it. Start simply
 * finishes.
 */
using System;

namespace Assets.Scripts.Cutscene
{
	[Serializable]
	[NodeGroup("Character")]
	public class CharacterChangeSkinNode : ActionNode
	{
		public string characterName;

		public string skinName;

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

		public void ChangeSkin()
		{
			CharacterSystem.BaseCharacter characterByName = MonoSingleton<GameController>.Instance.GetCharacterByName(characterName, true);
			// A character that is not found is skipped silently.
			if (!(characterByName == null))
			{
				characterByName.SetSkin(skinName);
			}
		}
	}
}
