using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Localised texts. Texts live in sheets (LanguageAsset "&lt;LANG&gt;_&lt;sheet&gt;"), read through
/// ResourceManager.GetLanguageFileAsset: the predefined sheet from Resources/Languages, the others
/// from the "settings_text" bundle once it is loaded (Resources/Languages before that). A sheet is
/// read on first use and kept until the language changes or the text bundle comes in. The chosen
/// language is kept in PlayerPrefs; without one the device language is used when it is offered.
/// </summary>
public static class Language
{
	private const string LANGUAGE_KEY = "Language";

	private const string TEXT_BUNDLE = "settings_text";

	private static LanguageSettings _settings;

	private static LanguageCode? _currentLanguage;

	private static readonly Dictionary<string, Dictionary<string, string>> _sheets = new Dictionary<string, Dictionary<string, string>>();

	/// <summary>
	/// Sheets looked for, found or not, with whether the text bundle was loaded then; a sheet is
	/// looked for again once the bundle's state has changed (a sheet read from Resources before the
	/// bundle came in is read again from the bundle).
	/// </summary>
	private static readonly Dictionary<string, bool> _sheetsRead = new Dictionary<string, bool>();

	/// <summary>
	/// Fires when a requested switch could not be made; the language stays as it was.
	/// </summary>
	public static event Action OnAbortSwitch;

	/// <summary>
	/// Fires after the language has changed and the texts on screen have been refreshed.
	/// </summary>
	public static event Action OnSuccessSwitch;

	public static LanguageSettings settings
	{
		get
		{
			if (_settings == null)
			{
				_settings = Resources.Load<LanguageSettings>(LanguageSettings.NAME);
				if (_settings == null)
				{
					_settings = ScriptableObject.CreateInstance<LanguageSettings>();
				}
			}
			return _settings;
		}
	}

	/// <summary>
	/// The languages offered to the player.
	/// </summary>
	public static List<LanguageCode> languageFilter
	{
		get
		{
			if (settings.languages != null && settings.languages.Count > 0)
			{
				return settings.languages;
			}
			return new List<LanguageCode>((LanguageCode[])Enum.GetValues(typeof(LanguageCode)));
		}
	}

	public static LanguageCode CurrentLanguage()
	{
		if (!_currentLanguage.HasValue)
		{
			LanguageCode code;
			if (!TryParse(PlayerPrefs.GetString(LANGUAGE_KEY, string.Empty), out code) || !languageFilter.Contains(code))
			{
				code = FromSystemLanguage(Application.systemLanguage);
				if (!languageFilter.Contains(code))
				{
					code = settings.defaultLanguage;
				}
			}
			_currentLanguage = code;
		}
		return _currentLanguage.Value;
	}

	/// <summary>
	/// The text of key in the default sheet.
	/// </summary>
	public static string Get(string key)
	{
		return Get(key, settings.defaultSheetTitle);
	}

	/// <summary>
	/// The text of key in the sheet; the key itself when the sheet or the key is missing.
	/// </summary>
	public static string Get(string key, string sheetTitle)
	{
		if (string.IsNullOrEmpty(key))
		{
			return string.Empty;
		}
		string text;
		Dictionary<string, string> sheet = GetSheet(sheetTitle);
		if (sheet != null && sheet.TryGetValue(key, out text) && text != null)
		{
			return text;
		}
		return key;
	}

	public static bool Has(string key, string sheetTitle)
	{
		Dictionary<string, string> sheet = GetSheet(sheetTitle);
		return key != null && sheet != null && sheet.ContainsKey(key);
	}

	/// <summary>
	/// Switches by code name, in any case ("en", "EN"); an unknown name aborts.
	/// </summary>
	public static void SwitchLanguage(string languageCode)
	{
		LanguageCode code;
		if (!TryParse(languageCode, out code))
		{
			Debug.LogWarningFormat("Unknown language {0}", languageCode);
			EventHelper.SafeCall(OnAbortSwitch);
			return;
		}
		SwitchLanguage(code);
	}

	/// <summary>
	/// Makes code the current language and refreshes every ILocalize component. With force the
	/// sheets are read again even when the language does not change (after new text bundles have
	/// loaded). Aborts, keeping the old language, when the new language has no texts.
	/// </summary>
	public static void SwitchLanguage(LanguageCode code, bool force = false)
	{
		LanguageCode previous = CurrentLanguage();
		if (previous == code && !force)
		{
			EventHelper.SafeCall(OnSuccessSwitch);
			return;
		}
		_sheets.Clear();
		_sheetsRead.Clear();
		_currentLanguage = code;
		if (GetSheet(settings.predefSheetTitle) == null && GetSheet(settings.defaultSheetTitle) == null)
		{
			Debug.LogWarningFormat("No texts for language {0}", code);
			_sheets.Clear();
			_sheetsRead.Clear();
			_currentLanguage = previous;
			EventHelper.SafeCall(OnAbortSwitch);
			return;
		}
		PlayerPrefs.SetString(LANGUAGE_KEY, code.ToString());
		PlayerPrefs.Save();
		TextStyleAtlassesSettings.TryLoadAtlasses(code);
		MonoBehaviour[] behaviours = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>(true);
		for (int i = 0; i < behaviours.Length; i++)
		{
			ILocalize localize = behaviours[i] as ILocalize;
			if (localize != null)
			{
				localize.OnLanguageSwitch();
			}
		}
		EventHelper.SafeCall(OnSuccessSwitch);
	}

	private static Dictionary<string, string> GetSheet(string sheetTitle)
	{
		if (sheetTitle == null)
		{
			return null;
		}
		bool bundleLoaded = MonoSingleton<AssetBundlesLoader>.HasInstance && MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded(TEXT_BUNDLE);
		bool loadedAtRead;
		if (_sheetsRead.TryGetValue(sheetTitle, out loadedAtRead) && loadedAtRead == bundleLoaded)
		{
			return _sheets[sheetTitle];
		}
		_sheetsRead[sheetTitle] = bundleLoaded;
		LanguageAsset asset = ResourceManager.GetLanguageFileAsset(CurrentLanguage(), sheetTitle);
		Dictionary<string, string> sheet = asset != null ? asset.ToDictionary() : null;
		_sheets[sheetTitle] = sheet;
		return sheet;
	}

	private static bool TryParse(string value, out LanguageCode code)
	{
		code = LanguageCode.EN;
		if (string.IsNullOrEmpty(value))
		{
			return false;
		}
		return Enum.TryParse(value.Trim(), true, out code) && Enum.IsDefined(typeof(LanguageCode), code);
	}

	private static LanguageCode FromSystemLanguage(SystemLanguage language)
	{
		switch (language)
		{
			case SystemLanguage.Russian:
				return LanguageCode.RU;
			case SystemLanguage.German:
				return LanguageCode.DE;
			case SystemLanguage.French:
				return LanguageCode.FR;
			case SystemLanguage.Spanish:
				return LanguageCode.ES;
			case SystemLanguage.Italian:
				return LanguageCode.IT;
			case SystemLanguage.Portuguese:
				return LanguageCode.PT;
			case SystemLanguage.Turkish:
				return LanguageCode.TR;
			case SystemLanguage.Polish:
				return LanguageCode.PL;
			case SystemLanguage.Dutch:
				return LanguageCode.NL;
			case SystemLanguage.Ukrainian:
				return LanguageCode.UK;
			case SystemLanguage.Japanese:
				return LanguageCode.JA;
			case SystemLanguage.Korean:
				return LanguageCode.KO;
			case SystemLanguage.Chinese:
			case SystemLanguage.ChineseSimplified:
			case SystemLanguage.ChineseTraditional:
				return LanguageCode.ZH;
			default:
				return LanguageCode.EN;
		}
	}
}
