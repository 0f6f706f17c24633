/*
 * Shows a server letter in the inbox, formatting its text with the letter's arguments. The text is
 * either a sheet-and-key pair resolved through Language or literal text, and its parts are cached
 * so OnLanguageSwitch can rebuild it. On success, accepting removes the letter and hides the row;
 * on failure, nothing changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIServerLetterItem : UIRequestItem, ILocalize
{
	protected const char sheetSepareterChar = '&';

	public GameObject giftIcon;
	
	protected string subject;
	protected string baseText;
	protected bool isLetter;
	protected string sheetTitle;
	protected string key;
	private ServerLetterInfo.BaseLetterInfo data;

	public override void OnButtonClick()
	{
		var info = Origin as ServerLetterInfo;
		info.Accept(OnResponce);
	}

	private void OnResponce(bool ok)
	{
		if (!ok)
			return;
		Origin.Remove();
		InboxContainer.Remove(this);
		gameObject.SetActive(false);
	}

	protected override void OnOriginSet()
	{
		ServerLetterInfo info = Origin as ServerLetterInfo;
		if (info == null)
		{
			InboxContainer.Remove(this);
			gameObject.SetActive(false);
			return;
		}
		data = info.info;
		NameTextElement.text = info.name;
		if (!string.IsNullOrEmpty(data.text))
		{
			baseText = info.info.text;
			if (!info.info.isLetter) // формат sheetTitle&Key
			{
				int index = baseText.IndexOf(sheetSepareterChar);
				// Splits at the first separator: "Inbox&Title" gives sheet "Inbox" and key
				// "Title".
				sheetTitle = baseText.Substring(0, index);
				key = baseText.Substring(index + 1);
				OperationTextElement.text = string.Format(Language.Get(key, sheetTitle), data.args);
				isLetter = false;
			}
			else // прямой текст
			{
				// String.Remove returns a new string, which is assigned back to baseText.
				baseText = baseText.Remove(0, 1);
				// With its first character removed, the literal text is the format string for
				// data.args.
				OperationTextElement.text = string.Format(baseText, data.args);
				isLetter = true;
			}
		}
		MonoSingleton<GameController>.Instance.GameSettings.avatarsSettings.UpdateAvatar(info.aid, info.fbid, ref iconImage);
	}

	public override void OnLanguageSwitch()
	{
		var item = Origin as ServerRequestInfo;
		if (item != null)
		{
			// Reuses the cached sheet, key or literal text, but only when Origin is a
			// ServerRequestInfo.
			if (!isLetter)
			{
				OperationTextElement.text = string.Format(Language.Get(key, sheetTitle), data.args);
			}
			else
			{
				OperationTextElement.text = string.Format(baseText, data.args);
			}
		}
	}
}
