/*
 * One tile of the hotel window: SetData sets its sprite and level labels and shows either the lock
 * or the completed look, while OpenWithAnimation plays the lock's break animation and swaps to the
 * completed look after disableLockBackTime seconds.
 */
using System.Collections.Generic;
using DG.Tweening;
using InGameEvents;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIDogsHotelItem : MonoBehaviour
{
	public Image mainImage;
	public GameObject lockObject;
	public Animator lockAnimator;
	public GameObject completedObject;
	public List<TextMeshProUGUI> levelText;

	private const string BREAK_ANIMATION = "break";
	
	public float disableLockBackTime = 1.1f;
	
	public void SetData(Sprite _sprite, int level, bool isLock, bool withAnimation)
	{
		mainImage.sprite = _sprite;
		foreach (var text in levelText)
		{
			text.text = level.ToString();
		}

		if (withAnimation == false)
		{
			lockObject.SetActive(isLock);
			completedObject.SetActive(!isLock);
		}
		else
		{
			// With animation, isLock is ignored and the tile always ends up unlocked.
			OpenWithAnimation();
		}
	}

	public void OpenWithAnimation()
	{
		var sequency = DOTween.Sequence();

		lockAnimator.SetTrigger(BREAK_ANIMATION);

		sequency.SetDelay(disableLockBackTime);
		sequency.OnComplete(() =>
		{
			lockObject.SetActive(false);
			completedObject.SetActive(true);
		});

		sequency.Play();
	}
}
