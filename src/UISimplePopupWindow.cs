/*
 * A popup with a title and a single button; clicking it closes the window and passes Accepted to
 * the callback given to OpenPopup.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UISimplePopupWindow : UIPopupWindow
{
	public  TMP_Text              titleTextElement;
	public  TMP_Text              buttonTextElement;

	public void OpenPopup(System.Action<PopupCallbackParameters> callback, string titleText, string buttonText)
	{
		// The texts are set after the base open, so they override anything the base open sets.
		OpenPopup( callback, false );
		
		titleTextElement.text = titleText;
		buttonTextElement.text = buttonText;
	}

	public void OnAcceptButtonClick()
	{
		CloseWindow( new PopupCallbackParameters(){CallbackType = PopupCallbackType.Accepted} );
	}
}
