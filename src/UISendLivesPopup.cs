/*
 * Lets the player pick Facebook friends and send them lives. OpenWindow subscribes to the
 * friends-ready event, shows the wait block and requests the friends list. FacebookFriendsReady
 * then shows the lost-connection block on null, switches to the invite popup on an empty list, or
 * fills the container. Update recomputes the selection every frame, which drives the select-all
 * flag, the send button and the count sent to analytics. SendLives locks the chosen items while
 * the request runs and closes the window when it returns.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UISendLivesPopup : UIPopupWindow
{
	public     UIFriendsContainer FriendsContainer;
	public     GameObject         SelectAllFlag;
	public     Button             ButtonObject;

	public     UICanvasGroupAlpha _list;
	public     UICanvasGroupAlpha _lostConnectionBlock;
	public     GameObject         _waitBlock;
	public     UICanvasGroupAlpha _buttons;

	private bool _isSubscridedForFb = false;

	private bool AllSelected = true;
	
	public bool useTestData = false;

	private int _selectedFriendsCount = 0;

	protected override void CreateWindow()
	{
		base.CreateWindow();
		FriendsContainer.Init();
	}

	public override void OpenWindow()
	{
		base.OpenWindow();
		// The flag records the subscription so that CloseWindow and OnDestroy unsubscribe only
		// once.
		FacebookActions.OnFacebookFriendsReady += FacebookFriendsReady;
		_isSubscridedForFb = true;
		
		_lostConnectionBlock.SetActive(false);
		_waitBlock.SetActive(true);
		_buttons.SetActive(false);
		_list.SetActive(false);
		FacebookActions.FacebookGetFriendsList();
		
		if ( useTestData )
		{
			_waitBlock.SetActive(false);
			// With useTestData, the fixed test list is fed in directly, without waiting for the
			// Facebook reply.
			FacebookFriendsReady( TestFriendsList.GetTestInvitableFriends() );
		}
	}

	/// <summary>
	/// Replaces this popup with the invite popup and starts an invite; the empty callback ignores
	/// the invite popup's result.
	/// </summary>
	public void Close()
	{
		CloseWindow();
		
		UIInvitePopup popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIInvitePopup>("InvitePopup");
		popup.OpenPopup( x =>
		{
			
		}, false );
		
		popup.Invite();
	}
	
	public override void CloseWindow()
	{
		base.CloseWindow();

		if ( FacebookActions.OnFacebookFriendsReady != null && _isSubscridedForFb )
		{
			_isSubscridedForFb = false;
			FacebookActions.OnFacebookFriendsReady -= FacebookFriendsReady;
		}
	}

	private void OnDestroy()
	{
		if ( FacebookActions.OnFacebookFriendsReady != null && _isSubscridedForFb )
		{
			_isSubscridedForFb = false;
			FacebookActions.OnFacebookFriendsReady -= FacebookFriendsReady;
		}
	}
	
	public void FacebookFriendsReady( List<FacebookActions.FriendInfo> list )
	{
		_waitBlock.SetActive(false);
		
		if ( list == null )
		{
			_lostConnectionBlock.SetActive( true );
			return;
		}

		if ( list.Count == 0 )
		{
			Close();
			return;
		}

		_buttons.SetActive( true );
		_list.SetActive( true );
		
		
		FriendsContainer.UpdateContainer( list );
	}

	public void SendLives()
	{
		List<string> lst = new List<string>();
		FriendsContainer.Foreach( x =>
		{
			if ( x.Active && !x.waitForImage )
			{
				// Only items that are active and have finished loading their image are sent, each
				// as "fb:" followed by the user id, and they are locked until the request returns.
				lst.Add($"fb:{x.Origin.UserInfo.Id}");
				x.SetInteractable( false );
			}
		}  );

		SimpleMonoSingleton<MessagesManager>.Instance.SendRequest(lst.ToArray(), MessagesManager.LIVES_PRODUCT_ID, false, 1, result =>
		{
			// The same filter unlocks those items once the request completes, whether it succeeded
			// or not.
			FriendsContainer.Foreach( x =>
			{
				if ( x.Active && !x.waitForImage )
				{
					x.SetInteractable( true );
				}
			}  );
			
			// Analytics is sent only on success and only when an AnalyticsController exists; the
			// currency is copied into a new dictionary for the event.
			if ( result && MonoSingleton<AnalyticsController>.HasInstance )
			{
				var data = new DTOFBLives()
				{
					currency = new Dictionary<int, int>( MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.Progress.Currency ),
					isDepositor = MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.IAPHistory.IsDepositor(),
					totalFriendsCount = FacebookActions.GetFacebookFriendsCount(),
					selectedFriendsCount = _selectedFriendsCount,
				};
				
				MonoSingleton<AnalyticsController>.Instance.Call<ISocialHandler>(x =>
				{
					x.SendLives(data);
				});
			}
			
			CloseWindow();
		} );
	}

	/// <summary>
	/// AllSelected comes from the last Update: if every item was selected this unchecks every
	/// loaded item, otherwise it checks them all; items still waiting for their image are left
	/// alone.
	/// </summary>
	public void CheckAll()
	{
		foreach ( var item in FriendsContainer.GetAllItems() )
		{
			if( !item.Value.waitForImage)
				item.Value.Check( !AllSelected );			
		}
		
	}

	public void Update()
	{
		// Example: three loaded items, two active and one waiting for its image, give a count of
		// 2, somethingSelected true and allSelected false, so the flag hides and the send button
		// is enabled.
		var allSelected = true;
		var somethingSelected = false;
		_selectedFriendsCount = 0;
		
		foreach ( var item in FriendsContainer.GetAllItems() )
		{
			if ( item.Value.Active && !item.Value.waitForImage )
			{
				somethingSelected = true;
				_selectedFriendsCount++;
			}
				
			else if ( allSelected )
				allSelected = false;
		}
		
		SelectAllFlag.SetActive( allSelected );
		AllSelected = allSelected;
		ButtonObject.interactable = somethingSelected;
	}
}
