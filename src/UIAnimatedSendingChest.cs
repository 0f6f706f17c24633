/*
 * Drives a reward chest's UI through animator triggers. Open and Close fire a trigger, wait for
 * the animation, then run the base behaviour. SendRewards builds product views inside cards, shows
 * them, waits, then flies them to anchor points. The flags isOpening, isClosing and isSending stop
 * overlapping runs, and isSending blocks both opening and closing. OnEnable restarts the animator
 * after a delay and clears all four flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CustomTween;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIAnimatedSendingChest : UISendingChest
{
	public Animator animator;
	public SkeletonAnimatorGraphic skeletonGraphic;
	public CanvasGroup label;
	public float openDuration = 1f;
	public float showDuration = 1f;
	public string openTrigger = "open";
	public string closeTrigger = "close";
	public string showTrigger = "show";
	public string hideTrigger = "hide";
	public string productsCountParam = "productsCount";
	public string tweenHideId = "Hide";
	bool isOpening;
	bool isClosing;
	/// <summary>
	/// Set from outside to end the post-show wait early; the send sequence clears it again when it
	/// starts.
	/// </summary>
	public bool isForceCompleteSend;
	bool isSending;
	public float animOffset;
	public float waitTime;
	public string defaultSkinName;
	public string specialSkinName;
	public GameObject firstAtemptBonus;
	public GameObject nextAtemptBonus;
	public Transform endPositionOfBonus;

	public DOTweenHelper productFlyHelper;
	public Animator cardAnimator;
	/// <summary>
	/// Indexed in step with m_Products, so it needs at least as many entries as there are products.
	/// </summary>
	public List<UIAnimatedCard> cards = new List<UIAnimatedCard> ();
	public event Action<UIChest> OnProductsShown;
	public UnityEvent OnProductSendStart;

	void OnEnable()
	{
		if(animator && skeletonGraphic)
		{
			StartCoroutine (ActivateColor ());
		}
	}

	/// <summary>
	/// Hides the skeleton with zero alpha for animOffset seconds, then shows it in full white and
	/// enables the animator. Resetting the flags here lets a chest that was disabled mid-animation
	/// accept new calls.
	/// </summary>
	IEnumerator ActivateColor()
	{
		var c = Color.white;
		skeletonGraphic.color = new Color (c.r, c.g, c.b, 0f);
		yield return new WaitForSeconds (animOffset);
		skeletonGraphic.color = c;
		animator.enabled = true;
		isOpening = false;
		isClosing = false;
		isSending = false;
		isForceCompleteSend = false;
	}

	void OnDisable()
	{
		if(animator && skeletonGraphic)
		{
			animator.enabled = false;
		}
	}

	public override void Open()
	{
		StartCoroutine (
			WaitOpenAnimationRoutine(openTrigger, openDuration, base.Open, isOpening, x => isOpening = x)
		);
	}

	/// <summary>
	/// The state flag is a copy taken when Open ran, so the routine writes back through
	/// stateSetter. It does nothing without an animator, while the same action is already running,
	/// or during a send.
	/// </summary>
	IEnumerator WaitOpenAnimationRoutine(string trigger, float duration, Action action, bool state, Action<bool> stateSetter)
	{
		if (!(!animator || state || isSending)) {
			animator.SetTrigger (trigger);
			stateSetter.SafeCall (true);
			yield return new WaitForSeconds (duration);

			action.SafeCall ();
			stateSetter.SafeCall (false);
		}
	}

	public override void Close()
	{
		StartCoroutine (
			WaitCloseAnimationRoutine (closeTrigger, base.Close, isClosing, x => isClosing = x)
		);
	}

	IEnumerator WaitCloseAnimationRoutine(string trigger, Action action, bool state, Action<bool> stateSetter)
	{
		if (!(!animator || state || isSending)) {
			animator.SetTrigger (trigger);
			stateSetter.SafeCall (true);
			// Waits one frame so the state read below is the one the trigger entered, not the one
			// before it.
			yield return new WaitForEndOfFrame ();
			var currentAnimatorState = animator.GetCurrentAnimatorStateInfo (0);
			// Divides the state length by its speed multiplier: a 2 s state at multiplier 0.5
			// waits 4 s.
			yield return new WaitForSeconds (currentAnimatorState.length / currentAnimatorState.speedMultiplier);
			action.SafeCall ();
			stateSetter.SafeCall (false);
		}
	}

	public override void SendRewards()
	{
		StartCoroutine (WaitSendRoutine (isSending, x => isSending = x));
	}

	protected void OnProductsShownCall()
	{
		OnProductsShown.SafeCall (this);
	}

	protected virtual IEnumerator WaitSendRoutine(bool state, Action<bool> stateSetter)
	{
		if (!state) {
			stateSetter.SafeCall (true);
			// Products whose source has no UI hide their card instead, so m_UIProducts can end up
			// shorter than m_Products.
			for (int i = 0; i < m_Products.Count; i++)
			{
				var card = cards [i];
				var source = m_Products [i].Source.GetUI ();
				if (source != null) {
					var product = this.InstantiateClone<UIBaseProduct> (source, card.uiProductRoot, 
						Sibling.SetAsLastSibling, true, false);
					product.Origin = m_Products [i];
					card.Init (product);
					m_UIProducts.Add (product);
				} else {
					card.gameObject.SetActive (false);
				}
			}

			if (cardAnimator) {
				cardAnimator.SetInteger (productsCountParam, m_Products.Count);
				cardAnimator.SetTrigger (showTrigger);
				yield return new WaitForEndOfFrame ();
				yield return new WaitForSeconds (cardAnimator.GetCurrentAnimatorStateInfo (0).length);
			}
			OnProductsShownCall ();

			if(OnProductSendStart != null) {
				OnProductSendStart.Invoke ();
			}


			float time = 0f;
			// Counts frame time until waitTime passes or isForceCompleteSend is set; with waitTime
			// 3 the cards stay up about three seconds.
			yield return new WaitUntil(()  => 
				{
					time += Time.deltaTime;
					return time >= waitTime || isForceCompleteSend;
				} 
			);

			if (cardAnimator) {
				cardAnimator.SetTrigger (hideTrigger);
			}
				
			sequence = DOTween.Sequence ();
			for (int i = 0; i < m_UIProducts.Count; i++)
			{
				var uiProduct = m_UIProducts [i];
				uiProduct.transform.SetParent (m_ProductsRoot);

				var tween = productFlyHelper.Play(uiProduct.transform, uiProduct.transform.position, MonoSingleton<UIMainController>.Instance.anchorController.GetPosition(uiProduct.endPointId), tweenHideId, null, uiProduct.canvasGroup, null, -1f);
				// Each product removes and destroys itself when its own flight ends; the loop has
				// already read every entry by then, so the removals do not shift it.
				tween.OnComplete(() =>
					{
						m_UIProducts.Remove(uiProduct);
						Destroy(uiProduct.gameObject);
					});
				sequence.Join(tween);
			}
			// isSending is cleared before Close so the close routine is not skipped by its sending
			// check.
			sequence.OnStart(() =>
				{
					stateSetter.SafeCall(false);
					CompleteSend();
					Close();
					isForceCompleteSend = false;
				});
			sequence.Play();
		}
	}

}
