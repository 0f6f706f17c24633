using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Wrapper class for Google Play Games services API.
/// </summary>
public static class GplayServices
{
	#region Constants

	/// <summary>
	/// The save key for the connection to Google Play Games.
	/// </summary>
	private const string CONNECTED_TO_GP_SAVE_KEY = "IsConnectedToGp";

	#endregion

	#region  Interface members and properties

	public static bool Connected
	{
		get
		{
			return Social.Active.localUser.authenticated;
		}
	}

	/// <summary>
	/// The saved flag is stored as text; a missing or unparsable value reads as false.
	/// </summary>
	public static bool ConnectedPrefs
	{
		get
		{
			var tempConnected = false;
			var value = PlayerPrefs.GetString(CONNECTED_TO_GP_SAVE_KEY);
			bool.TryParse(value, out tempConnected);
			return tempConnected;
		}
	}

	/// <summary>
	/// Just connect to Google Play Games.
	/// </summary>
	public static void InitAndConnect(bool isManually = false, Action<bool> callBack = null)
	{
		// Already signed in, so the platform is not initialised a second time.
		if (Connected)
		{
			return;
		}

		// An automatic attempt goes ahead only after an earlier successful sign-in saved the flag;
		// a manual attempt always goes ahead.
		if (!ConnectedPrefs)
		{
			if (!isManually)
			{
				return;
			}
		}

		// Exceptions from initialisation are swallowed, and in that case callBack is never
		// invoked.
		try
		{
			// build the configuration
			var configuration = (new PlayGamesClientConfiguration.Builder()).Build();
			PlayGamesPlatform.InitializeInstance(configuration);
			PlayGamesPlatform.DebugLogEnabled = true;
			PlayGamesPlatform.Activate();
			PlayGamesPlatform.Instance.localUser.Authenticate((success) =>
			{
				// A failed attempt leaves the saved flag as it was, so later automatic attempts
				// keep trying.
				if (success)
				{
					OnPlayerConnected();
				}
				if (callBack != null)
				{
					callBack(success);
				}
			});

		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Ons the player disconnected.
	/// </summary>
	static void OnPlayerDisconnected()
	{
		Debug.Log("connection to gps failed");
		PlayerPrefs.SetString(CONNECTED_TO_GP_SAVE_KEY, "false");
	}

	/// <summary>
	/// Ons the player connected.
	/// </summary>
	static void OnPlayerConnected()
	{
		Debug.Log("connection to gps succes");
		PlayerPrefs.SetString(CONNECTED_TO_GP_SAVE_KEY, "true");
	}

	/// <summary>
	/// Disconnect from Play Games (experimental)
	/// </summary>
	public static void Disconnect()
	{
		// Clears the saved flag so that later automatic InitAndConnect calls return without
		// trying.
		PlayGamesPlatform.Instance.SignOut();
		OnPlayerDisconnected();
	}
}
#endregion
