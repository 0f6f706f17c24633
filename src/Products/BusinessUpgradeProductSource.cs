/*
 * Reward that unlocks a business and raises it to one below its top level, picked by its position
 * in the BuildManager settings list; it has no UI and a balance of 0.
 */
using Business;
using UnityEngine;

namespace Products
{
	public class BusinessUpgradeProductSource : ProductSource
	{
		public override UIBaseProduct GetUI()
		{
			return null;
		}

		public override void DoAction(int index) {
			// An index outside 0..Count-1 does nothing.
			if (index >= 0 && MonoSingleton<BuildManager>.Instance.Settings.businessList.Count > index) {
				var objName = MonoSingleton<BuildManager>.Instance.Settings.businessList[index].name;
				var button = MonoSingleton<BuildManager>.Instance.GetItemById(objName);
				button.CurrentState = BusinessItem.State.AvailableFree;
				// For example, an item with maxLvl 5 is set to CurrentLevel 4.
				button.CurrentLevel = button.maxLvl-1;
				MonoSingleton<BuildManager>.Instance.upgradeFUEWatched = true;
			}
		}

		public override bool CanBeDone()
		{
			return base.CanBeDone();
		}

		public override int GetProductBalance() => 0;
	}
}
