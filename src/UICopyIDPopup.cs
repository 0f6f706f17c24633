/*
 * Shows the player's current server id in a localized Facebook message and closes itself after
 * timeToClose seconds.
 */
using TMPro;
using System.Collections;

public class UICopyIDPopup : UIPopupWindow
{
	public float timeToClose;

	public TMP_Text text;

	public override void OpenWindow()
	{
		base.OpenWindow();
		text.text = string.Format(Language.Get("GetFacebookId", "Facebook"), GameServer.Instance.GetActualId);
		StartCoroutine(CloseWindowInTime());
	}

	public IEnumerator CloseWindowInTime()
	{
		yield return new UnityEngine.WaitForSeconds(timeToClose);
		CloseWindow();
	}
}
