/*
 * Places a pack of gifts into fixed slots. When sending ends, it flies each gift to its target on
 * the game UI, then applies and destroys them. Init must run before SendGiftEnd, since it builds
 * m_gifts from the pack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Gifts;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class UIHalloweenGift : UIAnimatedGift
{
	public Transform[] placements;
	public TMP_Text level;
	public UnityEvent OnStateChange;
	private bool m_init;
	private List<GiftNode> list;
	private List<UIBaseGift> m_gifts = new List<UIBaseGift>();

	public override IEnumerator SendGiftStart()
	{
		yield return null;
	}

	/// <summary>
	/// All fly tweens are joined so they start together after FLY_TO_POINT_DELAY. Only when the
	/// whole sequence completes does the close trigger fire and each gift get applied through its
	/// Origin and destroyed. Currency and booster gifts fly to their value type's UI item, and
	/// others fly to a default one.
	/// </summary>
	public override IEnumerator SendGiftEnd()
	{
		Sequence sequence = DOTween.Sequence();
		sequence.OnComplete(() =>
		{
			animController.SetTrigger(CLOSE_GIFT_ANIMATION);
			for (int i = 0; i < m_gifts.Count; i++)
			{
				m_gifts[i].Origin.ApplyGift();
				Destroy(m_gifts[i].gameObject);
			}

			m_gifts.Clear();
		});
		for (int i = 0; i < m_gifts.Count; i++)
		{
			if (m_gifts[i].Origin is ICurrencyGift)
			{
				ICurrencyGift currencyGift = m_gifts[i].Origin as ICurrencyGift;
				Tween tween = m_gifts[i].gameObject
					.FlyToPoint(m_gifts[i].gameObject, currencyGift.ValueType.GetItemOnGameUI(),
						FLY_TO_POINT_DURATION, PathType.CatmullRom, PathMode.Full3D).SetDelay(FLY_TO_POINT_DELAY);
				sequence.Join(tween);
			}
			else if (m_gifts[i].Origin is IBoosterGift)
			{
				IBoosterGift booster = m_gifts[i].Origin as IBoosterGift;
				Tween tween = m_gifts[i].gameObject
					.FlyToPoint(m_gifts[i].gameObject, booster.ValueType.GetItemOnGameUI(),
						FLY_TO_POINT_DURATION, PathType.CatmullRom, PathMode.Full3D).SetDelay(FLY_TO_POINT_DELAY);
				sequence.Join(tween);
			}
			else
			{
				Tween tween = m_gifts[i].gameObject
					.FlyToPoint(m_gifts[i].gameObject, GameObjectExtensions.GetItemOnGameUI(),
						FLY_TO_POINT_DURATION,
						PathType.CatmullRom, PathMode.Full3D).SetDelay(FLY_TO_POINT_DELAY);
				sequence.Join(tween);
			}

			m_gifts[i].transform.SetParent(UIMainController.Instance.transform);
		}

		sequence.Play();
		yield return new WaitUntil(() => !sequence.IsPlaying());
	}

	/// <summary>
	/// Gift i goes to placements[i], so placements needs at least as many entries as the pack has
	/// gifts.
	/// </summary>
	public void Init(GiftsPack gift)
	{
		m_init = true;
		list = gift.giftList;
		for (int i = 0; i < list.Count; i++)
		{
			UIBaseGift obj = placements[i].InstantiateClone<UIBaseGift>(list[i].GetPrefab(), placements[i],
				Sibling.SetAsLastSibling);
			obj.Origin = list[i];
			m_gifts.Add(obj);
		}
	}

	/// <summary>
	/// Hide and Show change visibility and raise OnStateChange only before Init has run. After
	/// that, both do nothing.
	/// </summary>
	public void Hide()
	{
		if (!m_init)
		{
			gameObject.SetActive(false);
			OnStateChange.SafeCall();
		}
	}

	public void Show()
	{
		if (!m_init)
		{
			gameObject.SetActive(true);
			OnStateChange.SafeCall();
		}
	}
}
