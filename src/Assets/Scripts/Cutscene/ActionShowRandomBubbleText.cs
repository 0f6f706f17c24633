/*
 * Shows one randomly chosen localized phrase in a dialogue bubble over a character for a fixed
 * time. Start picks the key, localizes it, substitutes user input and opens the bubble. Update
 * finishes once Duration has passed, and Finish and ForceFinish hide the bubble. ReadXml fills in
 * the character, the duration and the wait flag.
 */
using UnityEngine;
using CharacterSystem;
using System;

namespace Assets.Scripts.Cutscene
{
	using Assets.Scripts.Quests;

	internal class ActionShowRandomBubbleText : ActionBase
	{
		public string CharacterName;
		public string[] TextKeys;
		public float Duration;
		private float _endTime;
		private UIBubble bubble;

		public override void Start()
		{
			base.Start();

			// With no CharacterName set, the owner of the parent stage may supply one through the
			// ref argument.
			if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(this.CharacterName)) {
				ParentStage.ActionOwner.TryRenameCharacterName(ref this.CharacterName);
			}
			
			_endTime = Time.time + Duration;

			// Random.Range with int arguments excludes the upper bound, so with 3 keys the index
			// is 0, 1 or 2.
			var key = TextKeys[UnityEngine.Random.Range(0, TextKeys.Length)];

			var character = MonoSingleton<GameController>.Instance.GetCharacterByName(CharacterName);
			var message = Language.Get(key, "Phrases");
			message = TextUtils.ReplaceDialogueTextByUserInput(message);
			UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").bubbles.ShowBubble<UIDialogueBubble>(character, message, out bubble);
		}

		public override void Finish()
		{
			base.Finish();

			// Clearing bubble after hiding it makes a second Finish or ForceFinish skip the hide.
			if (bubble) {
				bubble.Hide();
				bubble = null;
			}
		}

		public override void ForceFinish()
		{
			base.ForceFinish();

			if (bubble) {
				bubble.Hide();
				bubble = null;
			}
		}

		public override void Update()
		{
			// Example: Start at Time.time 10 with Duration 2.5 gives _endTime 12.5, so the first
			// frame after 12.5 finishes the action.
			if (_endTime < Time.time) {
				Finish();
			}
		}

		public override bool ReadXml(System.Xml.XmlReader subtree, Quest parent, ActionStage stage)
		{
			base.ReadXml(subtree, parent, stage);
			string name = string.Empty;
			string value = string.Empty;
			try {
				subtree.MoveToContent();
				while (subtree.Read()) {
					if (subtree.NodeType != System.Xml.XmlNodeType.Element) {
						continue;
					}
					name = subtree.Name;
					subtree.Read();
					value = subtree.Value;
					// Element names not listed here are ignored without any log.
					switch (name) {
						case "character":
							CharacterName = value;
							break;
						case "duration":
							// Convert.ToSingle parses with the invariant culture's decimal
							// separator.
							Duration = Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
							break;
						case "donotwaitforfinish":
							DoNotWaitForFinish = Convert.ToBoolean(value);
							break;
					}
				}
				return true;
			}
			catch (Exception h) {
				Debug.LogError(h.Message);
				Debug.LogErrorFormat("{0} {1}", name, value);
			}
			return false;
		}
	}
}
