/*
 * Shows a dialogue bubble beside a character with text from a key picked at random from TextKeys,
 * hiding it after Duration seconds or when the node is finished or forced.
 */
using System;

namespace Assets.Scripts.Cutscene
{
	using UnityEngine;
	
	[Serializable]
	[NodeGroup("Character")]
	public class ShowRandomBubbleTextNode : ActionNode
	{
		public string CharacterName;
		public string[] TextKeys;
		public float Duration;
		private float _endTime;
		private UIBubble bubble;

		public override void Start()
		{
			base.Start();
			
			var charName = CharacterName;

			if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName))
			{
				ParentStage.ActionOwner.TryRenameCharacterName(ref charName);
			}

			var character = MonoSingleton<GameController>.Instance.GetCharacterByName(charName);
			
			_endTime = Time.time + Duration;

			// The int Range overload excludes its upper bound, so any index 0 to Length - 1 can
			// come up; TextKeys needs at least one entry.
			var tmpLocalize = TextKeys [UnityEngine.Random.Range (0, TextKeys.Length)];
			
			var text = Language.Get(tmpLocalize, "Phrases");
			
			text = TextUtils.ReplaceDialogueTextByUserInput(text);
			
			MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI").bubbles.ShowBubble<UIDialogueBubble>(character, text, out bubble, UIBubbles.ShowSide.Right);
		}

		public override void Finish()
		{
			base.Finish();

			if (bubble)
			{
				bubble.Hide();
				bubble = null;
			}
		}

		public override void ForceFinish()
		{
			base.ForceFinish();

			if (bubble)
			{
				bubble.Hide();
				bubble = null;
			}
		}
		
		public override void Update()
		{
			// Ends on the first Update after Time.time passes the recorded end time.
			if (_endTime < Time.time)
			{
				Finish();
			}
		}
	}
}
