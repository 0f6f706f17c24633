/*
 * Base chest view that holds the product data and their UI views, and reports user actions through
 * events that carry the chest itself. Its optional button, open button and canvas are wrapped by
 * properties that read false and ignore writes when the component is not assigned.
 */
using System.Collections.Generic;

using Products;
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

public class UIChest : MonoBehaviour
{
	public TMP_Text progressInfo;
	public UIProgressBar progressBar;

	[SerializeField]
	protected Button button;

	[SerializeField]
	protected Button openButton;

	public bool useButton = true;

	[SerializeField]
	protected Canvas m_Canvas;
	protected List<Product> m_Products = new List<Product> ();
	protected List<UIBaseProduct> m_UIProducts = new List<UIBaseProduct>();

	public bool Interactable
	{
		get { return button != null && button.interactable; }

		set
		{
			if (button != null)
			{
				button.interactable = value;
			}
		}
	}

	public bool IsOpenButtonOn
	{
		get { return openButton != null && openButton.gameObject.activeSelf; }

		set
		{
			if (openButton != null)
			{
				openButton.gameObject.SetActive(value);
			}
		}
	}

	public bool OverrideSorting
	{
		get { return m_Canvas != null && m_Canvas.overrideSorting; }

		set
		{
			if (m_Canvas != null)
			{
				m_Canvas.overrideSorting = value;
			}
		}
	}

	public event Action<UIChest> OnClick;

	public event Action<UIChest> OnShowTooltip;

	public event Action<UIChest> OnOpen;

	public event Action<UIChest> OnClose;

	public List<UIBaseProduct> UIProducts
	{
		get { return m_UIProducts; }
	}

	public List<Product> Products
	{ 
		get { return m_Products; }
	}

	/// <summary>
	/// Keeps the caller's list itself rather than a copy, so later changes to that list show up
	/// here.
	/// </summary>
	public virtual void Init(List<Product> products)
	{
		m_Products = products;
	}

	/// <summary>
	/// The animated subclass overrides Open and Close so these events fire only after its
	/// animations end.
	/// </summary>
	public virtual void Open()
	{
		OnOpen.SafeCall (this);
	}

	public virtual void Close()
	{
		OnClose.SafeCall (this);
	}

	public virtual void Click()
	{
		OnClick.SafeCall (this);
	}

	public virtual void ShowTooltip()
	{
		OnShowTooltip.SafeCall (this);
	}
}
