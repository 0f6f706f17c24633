/*
 * Shows the privacy policy in a native dialog until the player accepts it, then remembers
 * acceptance in PlayerPrefs. TryShowPrivacyPolicy builds localized title, button and body texts
 * for new or existing users, with link markup from PackingLink. ShowPrivacyPolicy shows the dialog
 * and handles the reply.
 */
using System;
using MainNative;
using UnityEngine;

public static class PrivacyPolicyUtils
{
	public static bool HasPrivacyPolicyKey
	{
		get
		{
			return PlayerPrefs.HasKey("IsPrivacyPolicyShown");
		}
	}

	public static bool IsPrivacyPolicyShown
	{
		get
		{
			return PlayerPrefs.GetInt("IsPrivacyPolicyShown", 0) == 1;
		}
		set
		{
			PlayerPrefs.SetInt("IsPrivacyPolicyShown", value ? 1 : 0);
		}
	}

	public static void TryShowPrivacyPolicy(Action callbackOnShowen, bool isNewUser)
	{
		// If the policy was already accepted, the callback runs at once and no dialog appears.
		if (PrivacyPolicyUtils.IsPrivacyPolicyShown)
		{
			callbackOnShowen();
			return;
		}
		string title = Language.Get(isNewUser ? "PrivacyPolicy.TitleNewUser" : "PrivacyPolicy.TitleOldUser", "Predef");
		string button = Language.Get(isNewUser ? "PrivacyPolicy.ButtonNewUser" : "PrivacyPolicy.ButtonOldUser", "Predef");
		string firstLink = PrivacyPolicyUtils.PackingLink(Language.Get(isNewUser ? "PrivacyPolicy.LinkWordNewUser" : "PrivacyPolicy.LinkWordOldUser", "Predef"), PrivacyPolicyUtils.PrivacyPolicyUrl);
		// The second link word always uses the old-user text and fills the body's second
		// placeholder.
		string secondLink = PrivacyPolicyUtils.PackingLink(Language.Get("PrivacyPolicy.LinkWord1OldUser", "Predef"), PrivacyPolicyUtils.PrivacyPolicyUrl);
		string body = string.Format(Language.Get(isNewUser ? "PrivacyPolicy.BodyNewUser" : "PrivacyPolicy.BodyOldUser", "Predef"), firstLink, secondLink);
		PrivacyPolicyUtils.ShowPrivacyPolicy(title, body, button, callbackOnShowen, isNewUser);
	}

	public static void ShowPrivacyPolicy(string title, string body, string secondButton, Action callbackOnShowen, bool isNewUser)
	{
		MainNativeController.ShowDialog(title, body, null, secondButton, delegate(int result)
		{
			// Result 0 opens the policy page and shows the same dialog again, so it keeps
			// returning until result 1 arrives.
			if (result == 0)
			{
				AppUtils.OpenLinkInNewTab(PrivacyPolicyUtils.PrivacyPolicyUrl, false);
				PrivacyPolicyUtils.ShowPrivacyPolicy(title, body, secondButton, callbackOnShowen, isNewUser);
			}
			else if (result == 1)
			{
				PrivacyPolicyUtils.IsPrivacyPolicyShown = true;
				callbackOnShowen();
			}
		});
	}

	public static string PackingLink(string linkWord, string url)
	{
		return "<a href='" + url + "'>" + linkWord + "</a>";
	}

	private const string PrivacyPolicyUrl = "https://privacy.example/en/privacy-and-cookie-policy/";
}
