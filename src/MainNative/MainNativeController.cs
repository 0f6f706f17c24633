/*
 * Shows a native Android dialog, passing the title, the body, the cancel label, the accept label
 * and an AndroidResultCallback that carries the click back to resultCallback.
 */
using System;
using UnityEngine;

namespace MainNative
{
	public static class MainNativeController
	{
		public static void ShowDialog(string title, string body, string acceptButton, string cancelButton, Action<int> resultCallback)
		{
			AndroidResultCallback message = new AndroidResultCallback(resultCallback);
			AndroidJavaObject androidJavaObject = new AndroidJavaObject("com.braredex.suncity.mainnative.MainNative", new object[0]);
			androidJavaObject.Call("showDialog", new object[]
			{
				title,
				body,
				cancelButton,
				acceptButton,
				message
			});
		}
	}
}
