/*
 * Popup that asks the player for a name. Setup adds a listener that greys the submit button while
 * the field is empty and a validator that drops angle brackets. Submitting by the button or by
 * Enter requires a non-empty name with no bad words. It then reports Accepted with the text to the
 * callback and closes the window. Escape closes the popup through the denial path.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIUserNameInputPopup : UIPopupWindow
{
	public TMP_Text textElement;

	public TMP_InputField inputField;

	public TMP_Text placeHolderElement;

	public Image buttonImage;

	public KeySheetPair placeHolderKey;

	public KeySheetPair emptyNameKey;

	public KeySheetPair badWordKey;

	protected override void CreateWindow()
	{
		base.CreateWindow();
		// Sets the button colour before any input arrives.
		this.UpdateSubmitButtonSprite(string.Empty);
		this.inputField.onValueChanged.AddListener(new UnityAction<string>(this.UpdateSubmitButtonSprite));
		this.inputField.onValidateInput = new TMP_InputField.OnValidateInput(this.OnValidateInput);
	}

	public void OnStartInputs()
	{
		this.inputField.text = string.Empty;
	}

	public override void TryCloseWindowByEscapeButton()
	{
		this.ClosePopupDenied();
	}

	public void OpenPopup(Action<PopupCallbackParameters> callback, UserInputPopupParameters parameters)
	{
		this.UpdateSubmitButtonSprite(string.Empty);
		this.placeHolderElement.text = Language.Get(this.placeHolderKey.key, this.placeHolderKey.sheet);
		this.textElement.text = parameters.Text;
		base.OpenPopup(callback, false);
		this.inputField.characterLimit = parameters.CharacterLimit;
		if (!string.IsNullOrEmpty(parameters.InitialValue))
		{
			this.inputField.text = parameters.InitialValue;
		}
		else
		{
			this.inputField.text = string.Empty;
		}
	}

	public override void CloseWindow()
	{
		base.CloseWindow();
	}

	private void FbLoginCallBack(bool succes)
	{
	}

	public void OnSubmitButtonClick()
	{
		if (this.IsInputValid() && this.CheckName())
		{
			// Without a callback, a submit neither reports the name nor closes the window.
			if (this._callback == null)
			{
				return;
			}
			this._callback(new PopupCallbackParameters
			{
				CallbackType = PopupCallbackType.Accepted,
				CustomData = this.inputField.text
			});
			this.CloseWindow();
		}
	}

	private void UpdateSubmitButtonSprite(string arg0)
	{
		this.buttonImage.color = ((!this.IsInputValid()) ? Color.grey : Color.white);
	}

	private bool IsInputValid()
	{
		return !string.IsNullOrEmpty(this.inputField.text);
	}

	/// <summary>
	/// Returning '\0' rejects the character, so typing "a&lt;b&gt;" enters "ab".
	/// </summary>
	private char OnValidateInput(string text, int charIndex, char ch)
	{
		if (ch == '<' || ch == '>')
		{
			return '\0';
		}
		return ch;
	}

	private void Update()
	{
		// Polls Enter and keypad Enter every frame while the popup is active.
		if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
		{
			this.OnSubmitButtonClick();
		}
	}

	/// <summary>
	/// Empty names and names with a bad word are rejected with a 2-second hint, but only when the
	/// matching key is set.
	/// </summary>
	protected bool CheckName()
	{
		if (string.IsNullOrEmpty(this.inputField.text))
		{
			if (!string.IsNullOrEmpty(this.emptyNameKey.key))
			{
				UIHintPopup window = MonoSingleton<UIMainController>.Instance.GetWindow<UIHintPopup>("HintPopup");
				window.OpenPopup(null, Language.Get(this.emptyNameKey.key, this.emptyNameKey.sheet), 2f);
			}
			return false;
		}
		bool hasBadWord = Censored.BadWordController.HasBadWord(this.inputField.text);
		if (hasBadWord)
		{
			if (!string.IsNullOrEmpty(this.badWordKey.key))
			{
				UIHintPopup window2 = MonoSingleton<UIMainController>.Instance.GetWindow<UIHintPopup>("HintPopup");
				window2.OpenPopup(null, Language.Get(this.badWordKey.key, this.badWordKey.sheet), 2f);
			}
			// Clearing the field also fires onValueChanged, which greys the submit button.
			this.inputField.text = string.Empty;
			return false;
		}
		return true;
	}
}
