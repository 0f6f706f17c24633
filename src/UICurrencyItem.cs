/*
 * Shows one currency's amount and icon. While enabled, it registers with the anchor controller as
 * an anchor whose id is the currency type's name and whose position is the icon transform. The Id
 * and Position setters ignore assigned values.
 */
using Assets.Scripts.Core;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UICurrencyItem : MonoBehaviour, IAnchor
{
	public SoftCurrencyType type;

	public TextMeshProUGUI text;

	public Button currencyButton;

	public Image currencyImage;

	public Transform rewardedAnimation;

	public CanvasGroup group;

	public UIAnchor uiAnchor;

	public string Id
	{
		get
		{
			return type.ToString();
		}
		set
		{
		}
	}

	public Transform Position
	{
		get
		{
			return GetIconTransform();
		}
		set
		{
		}
	}

	private void OnEnable()
	{
		if (MonoSingleton<UIMainController>.HasInstance)
		{
			MonoSingleton<UIMainController>.Instance.anchorController.AddAnchor(this);
		}
	}

	private void OnDisable()
	{
		if (MonoSingleton<UIMainController>.HasInstance)
		{
			MonoSingleton<UIMainController>.Instance.anchorController.RemoveAnchor(this);
		}
	}

	private void TryReAddAnchor(IAnchor anchor)
	{
		// When another anchor with the same id is removed while this item is active, it registers
		// itself again so the id still has an anchor.
		if (anchor.Id == Id && !anchor.Equals(this) && base.gameObject.activeSelf)
		{
			MonoSingleton<UIMainController>.Instance.anchorController.AddAnchor(this);
		}
	}

	private void Awake()
	{
		// The subscription is made only if the main controller exists at Awake.
		if (MonoSingleton<UIMainController>.HasInstance)
		{
			MonoSingleton<UIMainController>.Instance.anchorController.OnAnchorRemoved += TryReAddAnchor;
		}
	}

	private void OnDestroy()
	{
		if (MonoSingleton<UIMainController>.HasInstance)
		{
			MonoSingleton<UIMainController>.Instance.anchorController.OnAnchorRemoved -= TryReAddAnchor;
		}
	}

	public void SetText(string textValue)
	{
		if (text != null)
		{
			text.text = textValue;
		}
	}

	public void SetImage(SoftCurrencyType type)
	{
		CurrencySettings currencySettings = ResourceManager.GetCurrencySettings();
		Sprite sprite = currencySettings.FindSprite(type);
		// With no sprite found, the image keeps its current sprite.
		if (sprite != null)
		{
			currencyImage.sprite = sprite;
		}
	}

	public void SetType(SoftCurrencyType type)
	{
		this.type = type;
		SetImage((int)type);
	}

	public void SetImage(int type)
	{
		SetImage((SoftCurrencyType)type);
	}

	public void SetButtonAction(UnityAction action)
	{
		if (currencyButton != null)
		{
			// Earlier listeners are removed, so the button runs only the last action given.
			currencyButton.onClick.RemoveAllListeners();
			currencyButton.onClick.AddListener(action);
		}
	}

	public Transform GetIconTransform()
	{
		return currencyImage.transform;
	}

	public Image GetIcon()
	{
		return currencyImage;
	}
}
