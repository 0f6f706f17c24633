using System;
using Assets.Scripts.Core;
using Facebook.Unity;
using Products;
using RALSARIO.Core.Server;
using RALSARIO.Referrals;
using RALSARIO.SmartShare;
using UnityEngine;

namespace Referrals
{
	[CreateAssetMenu(fileName = "ReferralsController", menuName = "Scriptable Objects/Referrals/ReferralsController")]
	public class ReferralsController : ScriptableObject
	{
		public NestedProductsPackWithLevel productPack;
		
		public const string NAME = "ReferralsController";

		[SerializeField] private string rewardPopupName;

		[Header("Share Settings")]
		[SerializeField] private string _imageLink;
		[SerializeField] private string _shareSheetTitle = "Events";
		[SerializeField] private string _titleKey;
		[SerializeField] private string _descriptionKey;
		[SerializeField] private string _bodyKey;

		[NonSerialized] private string _referrerId;

		public bool IsNewRewardAvalable { get; private set; }

		public event Action<bool> OnReferralsNotificationReceived;

		public void Init()
		{
			string userId = GameServer.Instance.GetActualId;
			RefferalsManager.GetInstance().Init(userId, ReferrerReceiver);
		}

		public void ReferrerReceiver(string referrerId)
		{
			Debug.Log("OnInitRefferalsManager " + referrerId);
			_referrerId = referrerId;
			RefferalsManager.GetInstance().MakeMyselfReferralTo(_referrerId, OnIBecomeReferral);
			
			string name   = MonoSingleton<GameController>.Instance.GetUserInput("name");
			string source = "web";
			
#if UNITY_IOS
 source = "ios";
#elif UNITY_ANDROID
			source = "android";
#endif	                    
			int versionId         = ResourceManager.GetGeneralSettings().GetBuildNumber();
			int.TryParse(MonoSingleton<GameController>.Instance.GetUserInput("aid"), out int avatarId);
			string fbId = null;
			if (AccessToken.CurrentAccessToken != null)
			{
				fbId = AccessToken.CurrentAccessToken.UserId;
			}

			RefferalsManager.GetInstance()
				.SaveUser(name, avatarId.ToString(), int.MinValue, int.MinValue, int.MinValue, int.MinValue, source, versionId, fbId);
		}

		public void ShareLink(Action<bool> callback = null)
		{
			string imageLink = _imageLink;
			string titleText = Language.Get(_titleKey, _shareSheetTitle);
			string descriptionText = Language.Get(_descriptionKey, _shareSheetTitle);
			string bodyText = Language.Get(_bodyKey, _shareSheetTitle);

			SmartShareManager manager = SmartShareManager.GetInstance();
			manager.ShareShortLink(bodyText, imageLink, titleText, descriptionText, callback);
		}

		public void LoadReferralsRequest(Action<ServerResponse<User[]>> callback = null)
		{
			RefferalsManager.GetInstance().ReferralList(response =>
			{
				if (response.IsStatusOK)
				{
					UpdateReferralNotification(response);
				}

				callback?.Invoke(response);
			});
		}

		public bool IsAvalableGetReward(User user, int packIndex)
		{
			ProductsPackWithLevel pack = productPack
					.ChildPacks[packIndex];
			return user != null && user.ref_score >= pack.Level && user.taken_score < pack.Level && (packIndex == 0 || IsRewardReceived(user, packIndex - 1));
		}

		public bool IsRewardReceived(User user, int packIndex)
		{
			ProductsPackWithLevel pack = productPack
					.ChildPacks[packIndex];
			return user != null && !(user.taken_score < pack.Level);
		}

		public ProductsPackWithLevel GetRewardForUser(User user, int packIndex)
		{
			ProductsPackWithLevel pack = productPack.ChildPacks[packIndex];
			user.taken_score = pack.Level;

			MonoSingleton<AnalyticsController>.Instance.Call<IReferralHandler>(x =>
			{
				x.FriendAction(new DTOFriendAction
				{
					friendUserId = user.id,
					friendLevelId = user.ref_score,
					actionId = "get_reward"
				});
			});

			return pack;
		}
		
		private void UpdateReferralNotification(ServerResponse<User[]> response)
		{
			IsNewRewardAvalable = false;
			User[] friends = response.data;
			for (int i = 0; i < friends.Length; i++)
			{
				for (int j = 0; j < productPack.ChildPacks.Count; j++)
				{
					if (IsAvalableGetReward(friends[i], j))
					{
						IsNewRewardAvalable = true;
						OnReferralsNotificationReceived?.Invoke(IsNewRewardAvalable);
						return;
					}
				}
			}
			OnReferralsNotificationReceived?.Invoke(IsNewRewardAvalable);
		}

		private void OnIBecomeReferral(ServerResponse<string> response)
		{
			MonoSingleton<AnalyticsController>.Instance.Call<IReferralHandler>(x =>
			{
				x.InvitationFriends(new DTOInvitationFriends
				{
					userIdInvitationSender = _referrerId
				});
			});
		}
    }
}
