/*
 * Cutscene step that force-builds the named business in the given zone through the build manager,
 * then finishes; ForceFinish repeats the build after the base call.
 */
using Business;
namespace Assets.Scripts.Cutscene
{
	public class ActionBusinessBuild : ActionBase
	{
		public string BusinessName;
		public int ZoneId;
		
		public override void Start()
		{
			base.Start();
			Build();
		}
		
		public override void ForceFinish()
		{
			base.ForceFinish();
			Build();
		}

		private void Build()
		{
			MonoSingleton<GameController>.Instance.BuildManager.ForceBuild(BusinessName, ZoneId);

			Finish();
		}
	}
}
