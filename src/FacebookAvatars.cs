using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stores loaded user avatars.
/// </summary>
public static class FacebookAvatars
{
	#region Properties

	/// <summary>
	/// Gets avatars.
	/// </summary>
	/// <value>The avatars.</value>
	public static Dictionary<string, Sprite> Avatars
	{
		// The same dictionary instance is returned on every call, so callers edit the shared cache
		// directly; nothing here adds to or removes from it.
		get
		{
			return avatars;
		}
	}

	/// <summary>
	/// Gets loading avatars.
	/// </summary>
	/// <value>The loading avatars.</value>
	public static List<string> LoadingAvatars
	{
		// Shared live list of user ids whose avatars are being fetched; callers add and remove
		// entries themselves.
		get
		{
			return loadingAvatars;
		}
	}

	#endregion

	#region Events

	/// <summary>
	/// Occurs when on avatar loaded.
	/// </summary>
	public static event Action<string, Sprite> OnAvatarLoaded;
	#endregion

	#region Interface members

	/// <summary>
	/// Avatars the loaded.
	/// </summary>
	/// <param name="userId">User identifier.</param>
	/// <param name="sprite">Sprite.</param>
	public static void AvatarLoaded(string userId, Sprite sprite)
	{
		// Only raises the event; the sprite is not stored in Avatars here, so callers must add it
		// themselves.
		EventHelper.SafeCall(OnAvatarLoaded, userId, sprite);
	}
	#endregion

	#region Fields

	/// <summary>
	/// The avatars.
	/// </summary>
	private static Dictionary<string, Sprite> avatars = new Dictionary<string, Sprite>();

	/// <summary>
	/// The loading avatars.
	/// </summary>
	private static List<string> loadingAvatars = new List<string>();
	#endregion
}
