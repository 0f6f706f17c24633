/*
 * Disables culling for a named character when `disable` is set. It does this on Start and on
 * ForceFinish; otherwise it only finishes.
 */
namespace Assets.Scripts.Cutscene
{
	[NodeGroup("Character")]
	public class DisableCullingNode : ActionNode
	{
		public string characterName;

		public bool disable = true;

		public override void Start()
		{
			base.Start();
			DisableCulling();
			Finish();
		}

		public override void ForceFinish()
		{
			base.ForceFinish();
			DisableCulling();
		}

		public void DisableCulling()
		{
			if (disable)
			{
				Culling.CharacterItem.Disable(characterName);
			}
		}
	}
}
