/*
 * A generic popup with a title, optional main text and optional accept and deny buttons. Clicking
 * either button closes the window and passes Accepted or Denied to the callback given to
 * OpenPopup.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIServicePopup : UIPopupWindow
{
	[Header("ServicePopup")]
	public  TMP_Text              titleTextElement;
	public TMP_Text              mainTextElement;

	public TMP_Text              buttonAcceptedTextElement;
	public TMP_Text              buttonDeniedTextElement;

	public GameObject buttonDenied;
	public GameObject buttonAccepted;

	public void OpenPopup(System.Action<PopupCallbackParameters> callback, string titleText, string buttonAcceptedText = null,
		string buttonDeniedText = null, string mainText = null)
	{
		// The base OpenPopup runs first, and the texts and buttons are filled in after it.
		OpenPopup( callback, false );
		
		titleTextElement.text = titleText;
		ShowMainText(mainText);

		ShowAcceptButton(buttonAcceptedText);

		ShowDeniedButton(buttonDeniedText);
	}

	public void ShowMainText(string mainText)
	{
		// Null or empty main text keeps the previous text, and an unassigned text element is
		// skipped.
		if (!string.IsNullOrEmpty(mainText) && mainTextElement)
		{
			mainTextElement.text = mainText;
		}
	}

	public void ShowAcceptButton(string buttonAcceptedText)
	{
		// A null or empty label hides the button, so a call that passes only titleText shows a
		// popup with neither button.
		if (string.IsNullOrEmpty(buttonAcceptedText))
		{
			buttonAccepted.SetActive(false);
		}
		else
		{
			buttonAccepted.SetActive(true);
			buttonAcceptedTextElement.text = buttonAcceptedText;
		}
	}

	public void ShowDeniedButton(string buttonDeniedText)
	{
		if (string.IsNullOrEmpty(buttonDeniedText))
		{
			buttonDenied.SetActive(false);
		}
		else
		{
			buttonDenied.SetActive(true);
			buttonDeniedTextElement.text = buttonDeniedText;
		}
	}

	public void OnAcceptButtonClick()
	{
		CloseWindow( new PopupCallbackParameters(){CallbackType = PopupCallbackType.Accepted} );
	}

	public void OnDeniedButtonClick()
	{
		CloseWindow( new PopupCallbackParameters(){CallbackType = PopupCallbackType.Denied} );
	}
}
