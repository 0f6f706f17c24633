/*
 * Raises a business's level by Level and refreshes its building skin, in Start or in ForceFinish.
 */
using Business;

namespace Assets.Scripts.Cutscene
{
	public class ActionIncreaseBusinessLevel : ActionBase
	{
		public string BusinessName;
		public int Level;
		
		public override void Start()
		{
			base.Start();
			IncreaseBusinessLevel();
			Finish();
		}
		
		public override void ForceFinish()
		{
			base.ForceFinish();
			IncreaseBusinessLevel();
		}
		
		private void IncreaseBusinessLevel()
		{
            var item = MonoSingleton<GameController>.Instance.BuildManager.GetItemById(BusinessName);
            if(item != null)
            {
                // Level is added, not assigned: CurrentLevel 2 with Level 1 gives 3. An unknown
                // BusinessName changes nothing.
                item.CurrentLevel += Level;
                item.BusinessBuilding.UpdateSkin();
            }
		}
	}
}
