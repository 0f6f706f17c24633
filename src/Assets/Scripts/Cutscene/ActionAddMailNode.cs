/*
 * Cutscene action that queues the mail named by mailName with MailManager: Start finishes at once,
 * Finish adds the mail, and ForceFinish adds it as well.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	[NodeGroup("UI/Mail")]
	public class ActionAddMailNode : ActionNode
	{
		public string mailName;

		public override void Start()
		{
			base.Start();
			Finish();
		}

		public override void Finish()
		{
			base.Finish();
			AddMail();
		}

		public override void Update()
		{
		}

		public override void ForceFinish()
		{
			base.ForceFinish();
			AddMail();
		}

		void AddMail()
		{
			MonoSingleton<MailManager>.Instance.AddMail(mailName);
		}
	}
}
