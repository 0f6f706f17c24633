/*
 * Runs the referral window: on open it resets every ReferralView slot, asks the
 * ReferralsController for the referral list and fills slots from the response, switching between
 * content, waiting and connection-check states through UnityEvents. A slot calls
 * UpdateReferralsViews after a reward is claimed, and the delete popup does the same after
 * removing a friend. _referralsCounter keeps the size of the last list, or -1 after a failed load,
 * and goes with each analytics event. Sharing is refused once every slot holds a player.
 */
using System.Linq;
using Products;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;
using RALSARIO.Core.Server;
using RALSARIO.Referrals;

public class UIReferralWindow : UIEventWindow
{
	public UnityEvent CheckConnection;
	public UnityEvent WaitConnection;
	public UnityEvent ShowContent;

	[SerializeField] private string _infoPopupName = "ReferralsInfoPopup";
	[SerializeField] private string _deleteReferralPopup = "DeleteReferralPopup";
	[SerializeField] private ReferralView[] _referralView;
	[SerializeField] private Button _shareButton;
	[SerializeField] private Image _shareImage;
	[SerializeField] private Material _disabledMaterial;
	[SerializeField] private GameObject _content;
	[SerializeField] private GameObject _checkInternet;
	[SerializeField] private GameObject _waitBlock;

	private int _referralsCounter;

	public override void OpenWindow()
	{
		// The waiting state shows first; the server's answer later switches to content or
		// connection check.
		WaitConnection.Invoke();

		// Slots are emptied before the request, so friends from an earlier opening are not shown
		// while it is pending.
		InitReferralsViews();
		base.OpenWindow();
	}

	public void ShareLink()
	{
		// Every slot filled leaves no room for another referral, so a hint replaces the share.
		if (_referralView.All(x=>x.Player!=null))
		{
			UIHintPopup hintPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIHintPopup>("HintPopup");
			hintPopup.OpenPopup(popupParams =>
			{
			}, Language.Get("ReferralsPopup.ShareLinkDisabled", "Events"), 2f);
			return;
		}
		
		MonoSingleton<GameController>.Instance.ReferralsController
			.ShareLink(success =>
			{
				// A failed share is reported as a connection problem; a successful one is logged
				// with the current friend count.
				if (!success)
				{
					UIHintPopup hintPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIHintPopup>("HintPopup");
					hintPopup.OpenPopup(popupParams =>
					{
					}, Language.Get("LostConnectionPopup.CheckConnection", "Common"), 2f);
				}
				else
				{
					MonoSingleton<AnalyticsController>.Instance.Call<IReferralHandler>(x =>
					{
						x.FriendsWindow(new DTOFriendsWindow
						{
							currentFriendsAmount = _referralsCounter,
							actionId = "add_friend"
						});
					});
				}
			});
	}

	public void LoadReferralsResponceOpenWindow(ServerResponse<User[]> response)
	{
		LoadReferralsResponce(response);
		MonoSingleton<AnalyticsController>.Instance.Call<IReferralHandler>(x =>
		{
			x.FriendsWindow(new DTOFriendsWindow
			{
				currentFriendsAmount = _referralsCounter,
				actionId = !MonoSingleton<GameController>.Instance.ReferralsController.IsNewRewardAvalable ? "open" : "open_highlighted"
			});
		});
	}

	public void LoadReferralsResponce(ServerResponse<User[]> response)
	{
		_referralsCounter = (response.IsStatusOK ? response.data.Length : -1);
		if (response.IsStatusOK)
		{
			ShowContent.Invoke();
			User[] friends = response.data;

			//Sort by Level DESC, Id DESC
			System.Array.Sort(friends, (x,y) =>
			{
				// Scores 5 and 3 give 3 - 5 = -2, so the higher score sorts first; equal scores
				// compare ids with string.Compare, reversed.
				int result = y.ref_score - x.ref_score;
				return result == 0 ? string.Compare(y.id, x.id) : result;
			});

			// Friends beyond the slot count are not shown, and slots beyond the friend count are
			// emptied.
			for (int i = 0; i < _referralView.Length; i++)
			{
				if (i < friends.Length)
				{
					_referralView[i].LoadFriendData(friends[i]);
					_referralView[i].ReferralWindow = this;
				}
				else
				{
					_referralView[i].SetEmptyView();
				}
			}

			// Greying is only visual; ShareLink does its own check of slot occupancy.
			if (friends.Length >= _referralView.Length)
			{
				_shareImage.material = _disabledMaterial;
			}
			else
			{
				_shareImage.material = null;
			}
		}
		else if (RefferalsManager.GetInstance().IsUserCreated())
		{
			CheckConnection.Invoke();
		}
		else
		{
			ShowContent.Invoke();
		}
	}

	public void ShowInfoPopup()
	{
		UIPopupWindow reward = MonoSingleton<UIMainController>.Instance.GetWindow<UIPopupWindow>(_infoPopupName);
		reward.OpenWindow();
		MonoSingleton<AnalyticsController>.Instance.Call<IReferralHandler>(x =>
		{
			x.FriendsWindow(new DTOFriendsWindow
			{
				currentFriendsAmount = _referralsCounter,
				actionId = "open_hint"
			});
		});
	}

	public void ShowDeleteReferralPopup(ReferralView view)
	{
		// Empty slots do nothing; remove_friend is logged when the popup opens, and the chosen
		// answer logs its own event.
		if (view.Player != null)
		{
			MonoSingleton<AnalyticsController>.Instance.Call<IReferralHandler>(x =>
			{
				x.FriendAction(new DTOFriendAction
				{
					friendUserId = view.Player.id,
					friendLevelId = view.Player.ref_score,
					actionId = "remove_friend"
				});
			});
			UIDeleteReferrerPopup reward = MonoSingleton<UIMainController>.Instance.GetWindow<UIDeleteReferrerPopup>(_deleteReferralPopup);
			reward.OpenPopup(popupParams =>
			{
				if (popupParams.CallbackType == PopupCallbackType.Accepted)
				{
					MonoSingleton<AnalyticsController>.Instance.Call<IReferralHandler>(x =>
					{
						x.FriendAction(new DTOFriendAction
						{
							friendUserId = view.Player.id,
							friendLevelId = view.Player.ref_score,
							actionId = "remove_friend_yes"
						});
					});
					// After removal the list is reloaded to refill the slots.
					RefferalsManager.GetInstance().RemoveReferral(view.Player.id, response => UpdateReferralsViews());
				}
				else
				{
					MonoSingleton<AnalyticsController>.Instance.Call<IReferralHandler>(x =>
					{
						x.FriendAction(new DTOFriendAction
						{
							friendUserId = view.Player.id,
							friendLevelId = view.Player.ref_score,
							actionId = "remove_friend_no"
						});
					});
				}
			}, string.Format(Language.Get("RemoveReferral.Text", "Events"), view.Player.name));
		}
	}

	public void InitReferralsViews()
	{
		NestedProductsPackWithLevel pack = MonoSingleton<GameController>
			.Instance.ReferralsController.productPack;
		for (int i = 0; i < _referralView.Length; i++)
		{
			// The present labels come from the controller's pack, and ProductPack is set for the
			// tooltips.
			_referralView[i].InitPresentViews();
			_referralView[i].ProductPack = pack;
			_referralView[i].SetEmptyView();
		}

		// Only this first load also logs the open event; later reloads use LoadReferralsResponce
		// without it.
		MonoSingleton<GameController>.Instance.ReferralsController
			.LoadReferralsRequest(LoadReferralsResponceOpenWindow);
	}

	public void UpdateReferralsViews()
	{
		MonoSingleton<GameController>.Instance
			.ReferralsController.LoadReferralsRequest(LoadReferralsResponce);
	}

	public override void CloseWindow()
	{
		// Logs whether a reward was highlighted when the window closes.
		MonoSingleton<AnalyticsController>.Instance.Call<IReferralHandler>(x =>
		{
			x.FriendsWindow(new DTOFriendsWindow
			{
				currentFriendsAmount = _referralsCounter,
				actionId = !MonoSingleton<GameController>.Instance.ReferralsController.IsNewRewardAvalable ? "close" : "close_highlighted"
			});
		});
		base.CloseWindow();
	}
}
