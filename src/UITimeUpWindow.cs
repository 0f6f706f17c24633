/*
 * Shows the time-up popup with the player's task progress and a paid offer to continue, with the
 * offer picked from game settings by how many times the player has failed. SetData rebuilds the
 * task and booster rows and stores the chosen deal in _actualDeal. ButtonPlayAction later charges
 * that deal's price and applies its time and boosters to the session, so SetData has to run before
 * the play button is used. If the player declines, the session ends, a heart is taken, and the
 * heart count decides whether the try-again window opens or the level is quit.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Match3Engine;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class UITimeUpWindow : UIPopupWindow
{
	public Transform TaskItemsContainer;
	public Transform BoostersContainer;
	public TMP_Text CoinsCount;
	public TMP_Text MovesInBonusCount;
	public GameObject Plus;

	public GameObject TaskItemTemplate;
	public GameObject BoosterPrefab;
	public GameObject TimeupPrefab;

	public int evenItemRotation;

	public Sprite BombIcon;
	public Sprite DynamiteIcon;
	public Sprite WarheadsIcon;
	public Sprite LightningIcon;
	public Sprite HammerIcon;

	/// <summary>
	/// The deal picked by SetData; ButtonPlayAction reads its price and counts from here.
	/// </summary>
	private GameSettings.DealForFail _actualDeal;

	/// <summary>
	/// Booster counts of the current deal, keyed by type; only entries above zero get a row.
	/// </summary>
	private Dictionary<BoosterType, int> _boostersData;
	
	[Header("Analytics")]
	[Constants("BuyIapSourceTypes")]
	public IntConstant buySourceTypeId;
	[Constants("BuyIapSources")]
	public IntConstant buySourceId;
	
	public override void OpenWindow()
	{
		base.OpenWindow();
	}
	
	/// <summary>
	/// Destroys the task rows and resets the coin text, so a later SetData with a zero-price deal
	/// shows "0".
	/// </summary>
	public override void CloseWindow()
	{
		foreach (Transform transform in TaskItemsContainer)
		{
			Destroy(transform.gameObject);
		}

		CoinsCount.text = "0";
		
		base.CloseWindow();
	}

	/// <summary>
	/// Returns this so the caller can chain an open call after filling the window.
	/// </summary>
	public UITimeUpWindow SetData(List<CollectingTask> progress, int failNumber)
	{

		foreach (Transform transform in TaskItemsContainer)
		{
			Destroy(transform.gameObject);
		}
		
		foreach (var task in progress)
		{
			// Tasks with a negative TargetId get no row.
			if(task.TargetId < 0)
				continue;
			
			GameObject taskItem = Instantiate(TaskItemTemplate, TaskItemsContainer, false);
			
			taskItem.GetComponent<UICollectTaskInfo>().SetIcon(task.TargetId);
			taskItem.GetComponent<UICollectTaskInfo>().SetData(task.Collected, task.Need);
		}

		var gs = ResourceManager.GetGameSettings();

		if (gs.failDeals != null)
		{
			// Later fails reuse the last deal; with three deals, failNumber 5 becomes 2 and -1
			// becomes 0.
			failNumber = Mathf.Clamp(failNumber, 0, gs.failDeals.Length - 1);

			_actualDeal = gs.failDeals[failNumber];

			_boostersData = new Dictionary<BoosterType, int>
			{
				{BoosterType.Bomb, _actualDeal.BombsCount},
				{BoosterType.Dynamite, _actualDeal.DynamiteCount},
				{BoosterType.Hammer, _actualDeal.HammerCount},
				{BoosterType.Warhead, _actualDeal.WarheadsCount},
				{BoosterType.Lightning, _actualDeal.LightningCount}
			};

		
			foreach (Transform transform in BoostersContainer)
			{
				Destroy(transform.gameObject);
			}

			// Plus stays hidden unless the loop below creates at least one booster row.
			Plus.SetActive(false);

			if (_actualDeal.time > 0)
			{
				// This text is only filled when the deal adds time. Otherwise it is cleared.
				MovesInBonusCount.text = "+" + string.Format(Language.Get("TimeUpWindow.Time", "Match3"), _actualDeal.time);
			}
			else
			{
				MovesInBonusCount.text = string.Empty;
			}

			foreach (var booster in _boostersData.Where(b => b.Value > 0))
			{
				GameObject boosterItem = Instantiate(BoosterPrefab, BoostersContainer, false);

				UIBoosterInFail fail = boosterItem.GetComponent<UIBoosterInFail>();
				// A count of one shows the icon alone; three bombs show "3".
				fail.Label.text = booster.Value <= 1 ? string.Empty : booster.Value.ToString();
				
				if (!Plus.activeSelf)
				{
					Plus.SetActive(true);
				}
				switch (booster.Key)
				{
					case BoosterType.Bomb:
						fail.Image.sprite = BombIcon;
						break;
					case BoosterType.Lightning:
						fail.Image.sprite = LightningIcon;
						break;
					case BoosterType.Warhead:
						fail.Image.sprite = WarheadsIcon;
						break;
					case BoosterType.Dynamite:
						fail.Image.sprite = DynamiteIcon;
						break;
					case BoosterType.Hammer:
						fail.Image.sprite = HammerIcon;
						break;
				}
			}
			
			// A price of zero or less leaves the current coin text as it is.
			if (_actualDeal.price > 0)
			{
				CoinsCount.text = _actualDeal.price.ToString();
			}
		}

		return this;
	}

	public void ButtonPlayAction()
	{
		if (GameController.HasInstance)
		{
			// If the coins are spent, the deal becomes an ExtraBundle for the session and the
			// window closes as Accepted. Otherwise the bank popup opens with an empty callback,
			// and this window stays open.
			if (GameController.Instance.TrySpendCoins(_actualDeal.price))
			{

				ExtraBundle extra = new ExtraBundle
				{
					TimeAdd = _actualDeal.time,
					BombsCount = _actualDeal.BombsCount,
					LightningCount = _actualDeal.LightningCount,
					DynamiteCount = _actualDeal.DynamiteCount,
					WarheadsCount = _actualDeal.WarheadsCount,
					HammerCount = _actualDeal.HammerCount
				};
				
				SessionAssistant.logic.ApplyGoods(extra);
				

				CloseWindow(new PopupCallbackParameters()
				{
					CallbackType = PopupCallbackType.Accepted
				});
			}
			else
			{
				var bankWindow = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
				bankWindow.OpenPopup(buySourceTypeId, buySourceId, buySourceId.key, x =>
				{
				});
			}
		}
	}

	public void ButtonCloseAction()
	{
		// Analytics and the session end, and a heart is taken, before the window closes as Denied.
		Match3AnalyiticsController.Instance.EndMatch3(false, false);
		SessionAssistant.main.EndSession();
		GameController.Instance.TrySubstractHeart();

		CloseWindow(new PopupCallbackParameters()
		{
			CallbackType = PopupCallbackType.Denied
		});

		// The heart count is read after the subtraction. For example, 2 hearts drop to 1 and the
		// try-again window opens. 1 heart drops to 0 and the level is quit.
		if (GameController.Instance.GetHearts() >= 1)
		{
			var tryLevelAgain = UIMainController.Instance.GetWindow<UITryLevelAgainWindow>("TryLevelAgain");

			tryLevelAgain.OpenWindow();
		}
		else
		{
			GameController.Instance.QuitMatch3Level();
		}
	}
}
