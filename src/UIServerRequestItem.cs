/*
 * Shows an incoming server request in the inbox and accepts it on click. OnOriginSet and
 * OnLanguageSwitch set the same label and arrow orientation from isRequest, and OnOriginSet also
 * sets the name, gift icon and avatar. A click disables the row and calls Accept. OnResponce then
 * either uses and tracks a received product and removes the row, or re-enables the row and shows a
 * connection hint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class UIServerRequestItem : UIRequestItem, ILocalize
{
	/// <summary>
	/// Profile-picture URL template; the id is inserted at {0}.
	/// </summary>
	static readonly string IMG_URL = "https://graph.facebook.com/{0}/picture?height=64&width=64";
	static readonly Vector2 pivot = new Vector2(0.5f, 0.5f);
	const float NOT_INTERACTABLE_ALPHA = 0.5f;

	public GameObject waitIcon;
	public CanvasGroup canvasGroup;
	public Image arrowIconImage;
	public GameObject giftIcon;

	protected override void OnOriginSet()
	{
		ServerRequestInfo info = Origin as ServerRequestInfo;
		if (info == null)
		{
			InboxContainer.Remove(this);
			gameObject.SetActive(false);
			return;
		}
		NameTextElement.text = info.name;

		if (info.isRequest == false)
		{
			// A negative y scale flips the arrow vertically for non-request items.
			arrowIconImage.rectTransform.localScale = new Vector3(1, -1, 1);
			OperationTextElement.text = Language.Get("LivesInbox.ItemAcceptLabel", "Facebook");
		}
		else
		{
			arrowIconImage.rectTransform.localScale = new Vector3(1, 1, 1);
			OperationTextElement.text = Language.Get("LivesInbox.ItemSendLabel", "Facebook");
		}

        // The gift icon is hidden only when the product comes from a lives source.
        bool isProductSource = info.Product != null && info.Product.Source is Products.LivesSource;
		giftIcon.SetActive(!isProductSource);

		MonoSingleton<GameController>.Instance.GameSettings.avatarsSettings.UpdateAvatar(info.aid, info.fbid, ref iconImage);
	}

	IEnumerator GetUserImage(string fb)
	{
		// Downloads the picture for the given id; when there is no network error, it is shown as
		// an override sprite with a centred pivot.
		UnityWebRequest www = UnityWebRequestTexture.GetTexture(string.Format(IMG_URL, fb));
		yield return www.SendWebRequest();
		if (www.isNetworkError == false)
		{
			Texture2D tex = DownloadHandlerTexture.GetContent(www);
			iconImage.overrideSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), pivot);
		}
	}

	public override void OnButtonClick()
	{
		ServerRequestInfo info = Origin as ServerRequestInfo;
		// For a received item whose product cannot be used, the click is ignored and the row stays
		// interactable.
		if(info.isRequest == false && Origin.Product != null)
		{
			if(Origin.Product.CanBeUsed() == false)
			{
				return;
			}
		}
		SetInteractable(false);

		info.Accept(OnResponce);
	}

	private void OnResponce(bool ok)
	{
		if(ok)
		{
			// Only received items apply their product, and only after the server confirms.
			if(!(Origin as ServerRequestInfo).isRequest && Origin.Product != null)
			{
				Origin.Product.Use();
				Origin.Product.Track(InstrumentManager.AnalyticsTracker.RecieveMethodType.Request);
			}
			Origin.Remove();
			InboxContainer.Remove(this);
			gameObject.SetActive(false);
		}
		else
		{
			SetInteractable(true);
			ShowNoInternetConnection();
		}
	}

	public void SetInteractable(bool value)
	{
		canvasGroup.interactable = value;
		// A disabled row is drawn at half opacity with the wait icon shown.
		canvasGroup.alpha = value ? 1 : NOT_INTERACTABLE_ALPHA;
		waitIcon.SetActive(!value);
	}

	public void ShowRewardTooltip(Transform pos)
	{
		UIRewardTooltipPopup window = MonoSingleton<UIMainController>.Instance.GetWindow<UIRewardTooltipPopup>("RewardTooltip");
		if(window)
		{
			List<Products.Product> products = new List<Products.Product>();
			// The tooltip takes a list, so the single product is wrapped in one.
			products.Add(Origin.Product);
			window.SetData<Products.Product>(products, pos.position);
			window.OpenWindow();
		}
	}

	protected virtual void ShowNoInternetConnection()
	{
		var hintPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIHintPopup>("HintPopup");
		hintPopup.OpenPopup(popupParams => { }, Language.Get("LostConnectionPopup.CheckConnection", "Common"), 2f);
	}

    public override void OnLanguageSwitch()
    {
        ServerRequestInfo info = Origin as ServerRequestInfo;
        if (info != null)
        {
            if (info.isRequest == false)
            {
                arrowIconImage.rectTransform.localScale = new Vector3(1, -1, 1);
                OperationTextElement.text = Language.Get("LivesInbox.ItemAcceptLabel", "Facebook");
            }
            else
            {
                arrowIconImage.rectTransform.localScale = new Vector3(1, 1, 1);
                OperationTextElement.text = Language.Get("LivesInbox.ItemSendLabel", "Facebook");
            }
        }
    }
}
