/*
 * Parallax tuning from the asset plus a per-player on/off preference stored in PlayerPrefs. The
 * designer switch and the player switch are exposed separately.
 */
using UnityEngine;
using System;

[System.Serializable]
public struct ParallaxInfo
{
    [SerializeField]
    private bool _isParallaxEnabled;

    public float lerpСoefficient;
    public float rotationMultiplier;
    public AnimationCurve curve;

	[NonSerialized]
	private bool _isUserParallaxEnabled;

	public event Action<bool> UserParallaxStatusChanged;

	public bool IsUserParallaxEnabled
	{
		// Reads PlayerPrefs on every access and defaults to 1, so parallax stays on until the
		// player turns it off.
		get { return _isUserParallaxEnabled = (PlayerPrefs.GetInt("PlayerPrefs.MuteParallax", 1) > 0); }
		set { 
			// Writes the preference first, then tells any listeners the new value.
			PlayerPrefs.SetInt("PlayerPrefs.MuteParallax", value ? 1 : 0);
			if (UserParallaxStatusChanged != null) 
				UserParallaxStatusChanged(value);
		}
	}

    public bool IsParallaxEnabled
    {
        get { return _isParallaxEnabled; }
    }
}
