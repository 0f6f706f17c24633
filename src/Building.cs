/*
 * Tracks one building's state and skin: a default skin, progress skins and customization options
 * loaded from building data. The state moves through Default, Building, WaitingForButton, Built
 * and Customizeable. State and skin changes are pushed to the attached BuildingGameObject, which
 * draws the skin and its transitions. Customization needs the Customizeable state and is paid
 * either with coins or by a rewarded video, and both are reported to analytics.
 * ReadFromBuildingData must run before any skin lookup, because DefaultSkin and both dictionaries
 * are filled there.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Shop;
using Ads;
using Assets.Scripts.Quests;
using UnityEngine;
using BuildingSettingsSpace;
using static LocalNotification;

public class Building
{
	public enum State
	{
		Default,
		Progress,
		Building,
		WaitingForButton,
		Built,
		Customizeable
	}

	public bool ForceSave { get; private set; }

	public string buildingName;
	public State CurrentState { get { return _currentState; } }

	private State _currentState;
	private string _currentSkin;
	private BuildingSkinOption _buildingSkinOption;
	
	protected string LastSkin { get; set; }

	public string CurrentSkin
	{
		get
		{
			return _currentSkin;
		}
		set
		{
			// Remembers the previous skin in LastSkin before overwriting, falling back to the
			// default skin's name when none was set, so ChangeToLastSkin can return to it.
			LastSkin = !string.IsNullOrEmpty(_currentSkin) ?
				_currentSkin :
				DefaultSkin.Name;
			_currentSkin = value;
		}
	}
	
	public BuildingGameObject Object;
	
	public Dictionary<string, BuildingSkinOption> SkinOptions;
	public Dictionary<string, BuildingSkinOption> SkinProgress;
	public BuildingSkinOption DefaultSkin;
	
	public Assets.Scripts.Quests.Quest Parent;

	public void SetInitialState (State state)
	{
		_currentState = state;
	}

	/// <summary>
	/// A name equal to the default skin resets the building to Default, and a known progress skin
	/// marks it Built. Any other name is ignored and leaves state and skin unchanged.
	/// </summary>
	public void StepProgress (string name, BuildingTransitionType type = BuildingTransitionType.Progress)
	{
		if (DefaultSkin.Name == name)
		{
			_currentState = State.Default;
			ChangeProgressSkin (name, BuildingTransitionType.ToDefault);
		}
		else 
		if (SkinProgress.ContainsKey (name))
		{
			_currentState = State.Built;
			ChangeProgressSkin (name, type);
		}
	}

	public void StepCraftStage (string name)
	{
		ChangeCraftStage (name);
	}

	/// <summary>
	/// Runs when the build timer expires. It sets WaitingForButton, redraws the skin and aims the
	/// camera, so that a click can then complete the parent quest through OnBuildingClick.
	/// </summary>
	public void BuildTimerTimeout(bool timerSkipped = false)
	{
		_currentState = State.WaitingForButton;
		UpdateGameObjectCurrentSkin (BuildingTransitionType.Progress);
		if (Object != null)
		{
			Object.AimCamera ();	
		}
	}
	
	public void StartTimedBuild (Assets.Scripts.Quests.Quest parent)
	{
		Parent = parent;
		_currentState = State.Building;
	}
	
	/// <summary>
	/// A current skin that is a customization option makes the building Customizeable; any other
	/// skin leaves it Built. CurrentSkin must be non-null here, because Dictionary.ContainsKey
	/// throws on a null key.
	/// </summary>
	public void FinishTimedBuild()
	{
		if (SkinOptions.ContainsKey (CurrentSkin))
		{
			_currentState = State.Customizeable;
		}
		else
		{
			_currentState = State.Built;	
		}
	}
	
	public void Build()
	{
		_currentState = State.Built;
	}

	public void MakeCustomizeable()
	{
		_currentState = State.Customizeable;	
	}

	public BuildingSkinOption GetDefaultCustomizeSkin ()
	{
		// Throws when no customization options were loaded, since First fails on an empty
		// sequence.
		return SkinOptions.First ().Value;
	}
	
	public void SetInitialSkin(string skinName)
	{
		CurrentSkin = skinName;
	}
	
	protected void ChangeProgressSkin(string skinName, BuildingTransitionType type = BuildingTransitionType.Progress)
	{
		CurrentSkin = skinName;
		UpdateGameObjectCurrentSkin(type);
	}

	public void ChangeCraftStage(string stageName)
	{
		UpdateGameObjectCraftStage(stageName);
	}

	public void ChangeToLastSkin ()
	{
		MakeCustomizeable ();
		// LastSkin holds the skin from before the last change; ChangeCustomizeSkin ignores it
		// unless it is a customization option.
		ChangeCustomizeSkin (LastSkin, BuildingTransitionType.None);
	}

	public void ChangeCustomizeSkin(string skinName, BuildingTransitionType transitionType = BuildingTransitionType.None)
	{
		if (SkinOptions.ContainsKey (skinName))
		{
			CurrentSkin = skinName;
			UpdateGameObjectCurrentSkin (transitionType);
		}
	}

	/// <summary>
	/// Looks CurrentSkin up in the set that matches the state: progress skins for Progress and
	/// Built, options for Customizeable, and both (progress first) while building. The Default
	/// state, or a name that is not found, falls back to DefaultSkin; for example, Built with a
	/// skin found only in SkinOptions returns DefaultSkin.
	/// </summary>
	public BuildingSkinOption GetCurrentBuildingSkin()
	{
		switch (CurrentState)
		{
			case State.Progress:
			case State.Built:
				if (SkinProgress.ContainsKey(CurrentSkin))
				{
					return SkinProgress[CurrentSkin];
				}
				break;
			case State.Customizeable:
				if (SkinOptions.ContainsKey(CurrentSkin))
				{
					return SkinOptions[CurrentSkin];
				}
				break;
			case State.Building:
			case State.WaitingForButton:
				if (SkinProgress.ContainsKey(CurrentSkin))
				{
					return SkinProgress[CurrentSkin];
				}
				if (SkinOptions.ContainsKey(CurrentSkin))
				{
					return SkinOptions[CurrentSkin];
				}
				break;
		}

		return DefaultSkin;
	}

	public void GetFreeCustomization(BuildingSkinOption skinOption)
	{
		if (!IsCustomizable ())
			return;
		
		MonoSingleton<AnalyticsController>.Instance.Call<IProductHandler>((x) => 
			{
				x.ProductMovements (new DTOProduct () 
					{
						productId = skinOption.BackofficeId,
						productName = skinOption.Name,
						movement_source_type_id = (int)AnalyticsConstants.ProductMovementSource.Location,
						product_action_id = (int)AnalyticsConstants.ProductMovementType.ReceivedByPlayerFromApp,
						amount = 1,
						movement_source_id = AnalyticsConstants.ProductMovementSourceString.Location,
						action = AnalyticsConstants.ProductMovementAction.Received,
						product_balance = 1
					});
			});

		skinOption.Purchased = true;
		ChangeCustomizeSkin(skinOption.Name, BuildingTransitionType.FreeCustomization);
	}

	/// <summary>
	/// A skin with a positive price and an ad placement is paid by video: this returns true as soon
	/// as the ad is shown, and Purchased and rating are set later in OnCompleteVideo. Any other
	/// skin goes through the coin path, where a failed spend returns false; otherwise it grants
	/// rating and logs two analytics movements, coins spent and skin received. The displayed skin
	/// is not changed here.
	/// </summary>
	public bool BuyCustomiazation(BuildingSkinOption skinOption)
	{
		if (!IsCustomizable ())
			return false;
		
		if (skinOption.Price > 0 && !string.IsNullOrEmpty(skinOption.placement))
		{
			if (!AdvertisementManager.Instance.IsReady(skinOption.placement))
				return false;

			// Kept so the completion handler knows which option to mark purchased; only one
			// pending option is held.
			_buildingSkinOption = skinOption;
			AdvertisementManager.Instance.OnVideoCompleted += this.OnCompleteVideo;
			AdvertisementManager.Instance.Show(skinOption.placement);
		} 
		else
		{
			if (!MonoSingleton<GameController>.Instance.TrySpendCoins (skinOption.Price))
				return false;

			if (skinOption.Rating > 0)
			{
				MonoSingleton<GameController>.Instance.RatingController
					.AddRating(skinOption.Rating,
					           Rating.RatingBalance.CUSTOMIZATION_ACTION_ID);
			}

			MonoSingleton<AnalyticsController>.Instance.Call<IProductHandler>((x) => 
				{
					x.ProductMovements (new DTOProduct () 
						{
							productId = AnalyticsConstants.GS_PRODUCT_GOLD_ID,
							productName = "Coins",
							movement_source_type_id = (int)AnalyticsConstants.ProductMovementSource.Location,
							product_action_id = (int)AnalyticsConstants.ProductMovementType.SpendedByPlayerFromApp,
							amount = skinOption.Price,
							priceCoins = skinOption.Price,
							movement_source_id = AnalyticsConstants.ProductMovementSourceString.Location,
							action = AnalyticsConstants.ProductMovementAction.Spend,
							triggerId = String.Format("{0}_{1}", skinOption.BuildingId, skinOption.Name),
							triggerSourceId = "building",
							product_balance = MonoSingleton<GameController>.Instance.GetCurrency (SoftCurrencyType.Coins)
						});
				});
			
			MonoSingleton<AnalyticsController>.Instance.Call<IProductHandler>((x) => 
				{
					x.ProductMovements (new DTOProduct () 
						{
							productId = skinOption.BackofficeId,
							productName = skinOption.Name,
							movement_source_type_id = (int)AnalyticsConstants.ProductMovementSource.Location,
							product_action_id = AnalyticsConstants.GS_PRODUCT_ACTION_BUY,
							amount = 1,
							priceCoins = skinOption.Price,
							movement_source_id = AnalyticsConstants.ProductMovementSourceString.Location,
							action = AnalyticsConstants.ProductMovementAction.Received,
							product_balance = 1
						});
				});

			skinOption.Purchased = true;
		}
		
		return true;
	}

	/// <summary>
	/// Handles the first completed video after subscribing, without checking the placement. It
	/// unsubscribes, marks the stored option purchased, closes the customize window and grants the
	/// option's rating.
	/// </summary>
	private void OnCompleteVideo(AdvertisementProvider provider, string placement)
	{
		AdvertisementManager.Instance.OnVideoCompleted -= this.OnCompleteVideo;
		_buildingSkinOption.Purchased = true;

		var windowCustomize = MonoSingleton<UIMainController>.Instance
			.GetWindow<UICustomizeBuildingWindow>("CustomizeBuilding");
		windowCustomize.CloseCustomizeBuildingWindow();
		windowCustomize.TryUpdateLocaliztion ();

		if (_buildingSkinOption.Rating > 0)
		{
			MonoSingleton<GameController>.Instance.RatingController
				.AddRating(_buildingSkinOption.Rating,
				           Rating.RatingBalance.CUSTOMIZATION_ACTION_ID);
		}
	}

	private BuildingShopItem FindBuildingShopItem(BuildingSkinOption skinOption)
	{
		var list = MonoSingleton<ShopController>.Instance.shopItems;
		for (var i = 0; i < list.Count; i++)
		{
			var item = list[i] as BuildingShopItem;
			// The as cast yields null for items that are not building items, and Unity's
			// object-to-bool conversion skips those.
			if (item && item.skinName.Equals(skinOption.Name) && this.buildingName.Equals(item.buildingName))
			{
				return item;
			}
		}
		return null;
	}

	

	public bool TryUpdateCustomization (BuildingSkinOption skinOption)
	{
		if (!IsCustomizable ()) 
		{
			return false;
		}

		if (skinOption.Purchased)
		{
			ChangeCustomizeSkin (skinOption.Name, BuildingTransitionType.FreeCustomization);
			return true;
		}

		return false;
	}
	
	public bool IsDefaultState()
	{
		return CurrentState == State.Default;
	}
	
	public bool IsBuilt()
	{
		// Customizeable also counts as built here, unlike IsBuilded, which matches Built only.
		return CurrentState == State.Built || CurrentState == State.Customizeable;
	}

	public void SetGameObject(BuildingGameObject o)
	{
		Object = o;
		// Links both ways, so the game object can call back into this building.
		o.Parent = this;
	}

	public bool IsCustomizable()
	{
		return CurrentState == State.Customizeable;
	}

	public bool IsBuilded()
	{
		return CurrentState == State.Built;
	}

	public bool InBuilding()
	{
		return CurrentState == State.Building || CurrentState == State.WaitingForButton;
	}

	public void StartBuildingCustomize()
	{
		if (!IsCustomizable ())
			return;

		MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI").OpenCustomizeBuildingWindow (this, (param) => {}, false);
	}

	#region Click

	public void OnBuildingClick()
	{
		// Clicks complete the parent quest only after the build timer has run out.
		if (CurrentState == State.WaitingForButton && Parent != null)
		{
			Parent.Complete();
		}
	}

	#endregion

	#region GameObject

	public void UpdateGameObjectCurrentSkin(BuildingTransitionType transitionType = BuildingTransitionType.None)
	{
		UpdateGameObjectSkin(GetCurrentBuildingSkin().Name, transitionType);
	}

	public void ForceUpdateGameObjectCurrentSkin(BuildingTransitionType transitionType = BuildingTransitionType.None)
	{
		ForceUpdateGameObjectSkin (GetCurrentBuildingSkin ().Name, transitionType);
	}

	public void UpdateGameObjectSkin(string skinName, BuildingTransitionType transitionType = BuildingTransitionType.None)
	{
		if (Object != null && !string.IsNullOrEmpty(skinName))
		{
			Object.UpdateSkin(skinName, transitionType);
		}
	}

	public void ForceUpdateGameObjectSkin(string skinName, BuildingTransitionType transitionType = BuildingTransitionType.None)
	{
		if (Object != null && !string.IsNullOrEmpty(skinName))
		{
			Object.ForceUpdateSkin(skinName, transitionType);
		}
	}

	public void UpdateGameObjectCraftStage(string stageName)
	{
		if (Object != null && !string.IsNullOrEmpty(stageName))
		{
			Object.UpdateCraft(stageName);
		}
	}

	#endregion

	#region load config

	/// <summary>
	/// Rebuilds the three skin sets from the data steps. A default step becomes DefaultSkin, and a
	/// later default step overwrites an earlier one. Progress steps go to SkinProgress, while final
	/// and any other step type go to SkinOptions. Every option starts unpurchased, and a duplicate
	/// name within one dictionary makes Add throw.
	/// </summary>
	public bool ReadFromBuildingData(BuildingSettingsSpace.BuildingData data)
	{
		if (SkinOptions == null)
		{
			SkinOptions = new Dictionary<string, BuildingSkinOption>();
		}
		else
		{
			SkinOptions.Clear();
		}
		if (SkinProgress == null)
		{
			SkinProgress = new Dictionary<string, BuildingSkinOption>();
		}
		else
		{
			SkinProgress.Clear();
		}
		for (int i = 0; i < data.steps.Count; i++)
		{
			BuildingSettingsSpace.BuildingData.StepData step = data.steps [i];
			BuildingSkinOption skinOption = new BuildingSkinOption ();	
			skinOption.BuildingId = buildingName;
			skinOption.Name = step.name;
			skinOption.BackofficeId = step.backofficeId;
			skinOption.Price = step.customizationData.price;
			skinOption.Rating = step.customizationData.rating;
			skinOption.UISprite = step.customizationData.sprite;
			skinOption.Purchased = false;
			skinOption.status = step.status;
			switch (step.stepType)
			{
				case BuildingSettingsSpace.BuildingData.StepData.StepType.@default:
					DefaultSkin = skinOption;
					break;
				case BuildingSettingsSpace.BuildingData.StepData.StepType.progress:
					SkinProgress.Add(skinOption.Name, skinOption);					
					break;
				case BuildingSettingsSpace.BuildingData.StepData.StepType.final:
				default:
					SkinOptions.Add(skinOption.Name, skinOption);					
					break;
			}
		}
		// DefaultSkin is never reset, so data without a default step keeps the previous one, or
		// throws if none was ever set.
		UpdateGameObjectSkin (DefaultSkin.Name, BuildingTransitionType.None);
		ForceSave = data.forceSave;
		return true;
	}

	#endregion
	
	private void OnDisable()
	{
		AdvertisementManager.Instance.OnVideoCompleted -= this.OnCompleteVideo;
	}

	void OnBuildingChange(State oldState, string oldSkin, State newState, string newSkin)
	{
		Debug.Log (string.Format ("{0} {1} {2} {3}", oldState, oldSkin, newState, newSkin));
	}
}
