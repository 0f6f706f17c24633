/*
 * Card that keeps the product view given to Init and exposes it through UIProduct.
 */
using UnityEngine;

public class UIAnimatedCard : MonoBehaviour
{
	public RectTransform uiProductRoot;

	protected UIBaseProduct uiProduct;

	public UIBaseProduct UIProduct
	{
		get
		{
			return this.uiProduct;
		}
	}

	public void Init(UIBaseProduct uiProduct)
	{
		this.uiProduct = uiProduct;
	}
}
