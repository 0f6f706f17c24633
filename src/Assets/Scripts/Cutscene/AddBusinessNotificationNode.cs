/*
 * Business notification that shows an icon loaded by Name from the Business resources with the
 * localized Name.Title text, sliding from the right when animationType is Right.
 */
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	[NodeGroup("UI/Notifications")]
	public class AddBusinessNotificationNode : AddNotificationNode
	{
		public AddBusinessNotificationNode()
		{
		}

		protected override void ShowNotification()
		{
			Sprite s = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "Business", Name, "png", true);
			string s2 = Language.Get(string.Format("{0}.Title", Name), "Business");
			questNotification.ShowNotification(TypeName(), s, s2, duration, animationType == AnimationType.Right);
		}


		public override string TypeName()
		{
			return "Business";
		}
	}

    
}
