/*
 * Product source whose reward plays a cutscene. DoAction looks up the cutscene reward configured
 * for the granted count in the IAP settings. It loads that reward into ActionManager with a new
 * Quest and starts it. The source has no balance, and its UI comes from a "RewardPrefabs" resource
 * named after the product.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Products
{
	[CreateAssetMenu(menuName = "Products/Sources/OldIapCutsceneSource")]
	public class OldIapCutsceneSource : ProductSource
	{
		public override UIBaseProduct GetUI()
		{
			GameObject resource = ResourceManager.GetResource<GameObject>("RewardPrefabs", base.ProductName);
			// Returns null when no prefab resource has that name.
			return (!resource) ? null : resource.GetComponent<UIBaseProduct>();
		}

		public override void DoAction(int count)
		{
			QuestObject cutsceneObject = MonoSingleton<global::IapController>.Instance.settings.GetCutsceneReward(count).cutsceneObject;
			MonoSingleton<global::Assets.Scripts.Cutscene.ActionManager>.Instance.ReadFromScriptableObject(cutsceneObject, new global::Assets.Scripts.Quests.Quest(), false);
			MonoSingleton<global::Assets.Scripts.Cutscene.ActionManager>.Instance.DoStart();
		}

		public override bool CanBeDone()
		{
			return base.CanBeDone();
		}

		public override int GetProductBalance()
		{
			return 0;
		}
	}
}
