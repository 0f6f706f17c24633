/*
 * Drives a one-time gift reward inside a popup. A click plays the "Open" animation and waits for
 * the current animator state's length. It then invokes onSend, a delegate chain built in OnEnable
 * that runs, in order, SetGiftIcon, PlayAnimation, OnCloseGift and OnCloseWindow. A static flag
 * blocks any further click until the popup closes, 0.8 s later. At 1 s the gift plays its "Close"
 * animation.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIAdvertisementGift : MonoBehaviour
{
	private Animator animController;
	public GameObject gift;
	private Image giftIcon;
	private TMP_Text giftText;

	private System.Action onSend;

	private UIGameWindow gameUI;
	private UIPopupWindow popup;

	/// <summary>
	/// The flag is static, so it is shared by every instance. A gift opened in one popup locks out
	/// all the others until CloseWindow clears it.
	/// </summary>
	static private bool wasUsed = false;

	private const float DURATION_PART_1 = 0.4f;
	private const float DURATION_PART_2 = 0.4f;
	private const float DURATION_DELAY = 0.1f;

	private void OnEnable()
	{
		gameUI = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
		popup = GetComponentInParent<UIPopupWindow>();
		animController = GetComponent<Animator>();
		giftIcon = gift.GetComponent<Image>();
		giftText = gift.transform.GetChild(0).GetComponent<TMP_Text>();
		// Plain assignment first drops any chain left over from an earlier enable before the four
		// handlers are added again; OnDisable also nulls it.
		onSend = SetGiftIcon;
		onSend += PlayAnimation;
		onSend += OnCloseGift;
		onSend += OnCloseWindow;
	}

	private void OnDisable()
	{
		onSend = null;
	}

	public void OnCloseWindow()
	{
		StartCoroutine(CloseWindow());
	}

	public void OnCloseGift()
	{
		StartCoroutine(CloseGift());
	}

	public void OnGiftClick()
	{
		if(wasUsed == false)
		{
			animController.Play("Open");
			wasUsed = true;
			StartCoroutine(SendReward());
		}
	}

	private IEnumerator SendReward()
	{
		// The wait length is read from animator layer 0 straight after Play("Open") is called.
		yield return new WaitForSeconds(animController.GetCurrentAnimatorStateInfo(0).length);
		onSend.Invoke();
	}

	private void SetGiftIcon()
	{
		giftIcon.gameObject.SetActive(true);
		giftIcon.preserveAspect = true;
	}

	private void PlayAnimation()
	{
		gift.SetActive(false);
		Vector3[] path = new Vector3[3];
		path[0] = giftIcon.transform.position;
		// This is the middle control point of the Catmull-Rom path, derived from the first and
		// last points.
		path[1] = new Vector3((path[0].x + path[2].x) * Mathf.Sin(45) / 2, (path[0].y + path[2].y) * ((path[0].y > path[2].y ? 0 : 1) + Mathf.Sin(45)) / 2, path[0].z);
		var cloneGift = this.InstantiateClone(giftIcon);
		cloneGift.transform.position = transform.position;

		// Every tween is joined, so they all start together. The sequence lasts about 0.5 s,
		// because the path tween runs for 0.4 s after a 0.1 s delay. Move, scale and fade each
		// take 0.4 s, and the copy's text is hidden at once by a zero-length fade.
		Sequence flyQuest = DOTween.Sequence();

		Tween move1 = cloneGift.transform.DOMove(gift.transform.position, DURATION_PART_1);
		Tween path2 = cloneGift.transform.DOPath(path, DURATION_PART_2, PathType.CatmullRom).SetDelay(DURATION_DELAY);
		Tween scale1 = cloneGift.rectTransform.DOScale(Vector2.one / 2f, DURATION_PART_2);
		Tween tweenTitle = cloneGift.transform.GetChild(0).GetComponent<TMP_Text>().DOFade(0, 0);

		Tween alpha2 = cloneGift.DOFade(0, 0.4f).SetDelay(0f);

		flyQuest.Join(move1);
		flyQuest.Join(path2);
		flyQuest.Join(scale1);
		flyQuest.Join(tweenTitle);
		flyQuest.Join(alpha2);

		flyQuest.OnComplete(() =>
		{
			// The flying copy of the icon is destroyed once the whole sequence has finished.
			DestroyImmediate(cloneGift.gameObject);
		});

		flyQuest.Play();
	}

	private Vector3 GetEndPoint(RewardType rewardType)
	{
		// Coins fly to the coin currency item. Any other reward type goes to the hearts
		// notification element.
		var endPoint = Vector3.zero;
		if(rewardType == RewardType.Coins)
		{
			UICurrencyItem coinImage = gameUI.currencyController.GetCurrencyItem(SoftCurrencyType.Coins);
			endPoint = coinImage.transform.position;
		}
		else
		{
			endPoint = gameUI.notificationsPanel.heartsNotificationElement.transform.position;
		}

		return endPoint;
	}

	private IEnumerator CloseGift()
	{
		yield return new WaitForSeconds(1);
		animController.Play("Close");
	}

	private IEnumerator CloseWindow()
	{
		yield return new WaitForSeconds(0.8f);
		// Clearing the static flag here is the only thing that lets a gift be clicked again.
		wasUsed = false;
		popup.CloseWindow();
	}
}
