/*
 * Animated chest variant that builds the product views at a preview position on Start. On send, it
 * moves those existing views into the cards after the show animation instead of creating new ones
 * there. The wait, hide and fly-out steps match the parent class.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class UIAnimatedSendingChestWithPreview : UIAnimatedSendingChest {
	[SerializeField]
	protected RectTransform m_ProductPreviewPosition;

	/// <summary>
	/// Needs m_Products filled, through Init, before Start runs; products added later get no
	/// preview.
	/// </summary>
	void Start()
	{
		for (int i = 0; i < m_Products.Count; i++)
		{
			var product = this.InstantiateClone<UIBaseProduct> (m_Products [i].Source.GetUI (), m_ProductPreviewPosition, 
				Sibling.SetAsLastSibling, true, false);
			product.Origin = m_Products [i];
			m_UIProducts.Add (product);
		}
	}

	protected override IEnumerator WaitSendRoutine(bool state, Action<bool> stateSetter)
	{
		if (!state) {
			stateSetter.SafeCall (true);
			if (cardAnimator) {
				cardAnimator.SetInteger (productsCountParam, m_Products.Count);
				cardAnimator.SetTrigger (showTrigger);
				yield return new WaitForEndOfFrame ();
				yield return new WaitForSeconds (cardAnimator.GetCurrentAnimatorStateInfo (0).length);
			}

			// Pairs views with cards by index, so cards needs an entry for every preview view.
			for (int i = 0; i < m_UIProducts.Count; i++)
			{
				var uiProduct = m_UIProducts [i];
				var card = cards [i];
				uiProduct.transform.SetParent (card.uiProductRoot);
				card.Init (uiProduct);
			}

			OnProductsShownCall ();

			float time = 0f;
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
				var uiProduct = m_UIProducts [i] as UIChestProduct;
				uiProduct.transform.SetParent (m_ProductsRoot);

				var tween = productFlyHelper.Play(uiProduct.transform, uiProduct.transform.position, MonoSingleton<UIMainController>.Instance.anchorController.GetPosition(uiProduct.endPointId), tweenHideId, null, uiProduct.canvasGroup, null, -1f);
				tween.OnComplete(() =>
					{
						m_UIProducts.Remove(uiProduct);
						Destroy(uiProduct.gameObject);
					});
				sequence.Join(tween);
			}
			// Clears the sending flag first so the Close call inside is not blocked.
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
