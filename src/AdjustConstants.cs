using UnityEngine;
/// <summary>
/// Константы ивентов для Adjust
/// </summary>
public static class AdjustConstants
{
	/// Токен Adjust для игры (один на все платформы)
	public const string AppToken = "YOUR_ADJUST_APP_TOKEN";

	/// Токен Adjust для ивента "Стал депозитором"
	public const string EVENT_BECOME_DEPOSITOR = "YOUR_EVENT_TOKEN_BECOME_DEPOSITOR";

	/// Токен Adjust для ивента "Активный депозитор"
	public const string EVENT_ACTIVE_DEPOSITOR = "YOUR_EVENT_TOKEN_ACTIVE_DEPOSITOR";

	/// Токен Adjust для ивента "День 1 ретеншн"
	public const string EVENT_DAY_1_RETENTION = "YOUR_EVENT_TOKEN_DAY_1_RETENTION";
	
	/// Токен Adjust для ивента "День 7 ретеншн"
	public const string EVENT_DAY_7_RETENTION = "YOUR_EVENT_TOKEN_DAY_7_RETENTION";
	
	/// Токен Adjust для ивента "День 30 ретеншн"
	public const string EVENT_DAY_30_RETENTION = "YOUR_EVENT_TOKEN_DAY_30_RETENTION";

	/// Токен Adjust для ивента "Завершить туториал"
	public const string EVENT_COMPLETE_TUTORIAL = "YOUR_EVENT_TOKEN_COMPLETE_TUTORIAL";

	/// Токен Adjust для ивента "2 сессии в первый день"
	public const string EVENT_2_SESSIONS_ON_INSTALL_DAY = "YOUR_EVENT_TOKEN_2_SESSIONS_ON_INSTALL_DAY";

	/// Токен Adjust для ивента "Достигнут уровень 1"
	public const string EVENT_REACHED_LEVEL_1 = "YOUR_EVENT_TOKEN_REACHED_LEVEL_1";
	
	/// Токен Adjust для ивента "Достигнут уровень 2"
	public const string EVENT_REACHED_LEVEL_2 = "YOUR_EVENT_TOKEN_REACHED_LEVEL_2";

	/// Токен Adjust для ивента "Достигнут уровень 5"
	public const string EVENT_REACHED_LEVEL_5 = "YOUR_EVENT_TOKEN_REACHED_LEVEL_5";
	
	/// Токен Adjust для ивента "Достигнут уровень 10"
	public const string EVENT_REACHED_LEVEL_10 = "YOUR_EVENT_TOKEN_REACHED_LEVEL_10";

	/// Токен Adjust для ивента "Достигнут уровень 50"
	public const string EVENT_REACHED_LEVEL_50 = "YOUR_EVENT_TOKEN_REACHED_LEVEL_50";
	
	/// Токен Adjust для ивента "Достигнут уровень 100"
	public const string EVENT_REACHED_LEVEL_100 = "YOUR_EVENT_TOKEN_REACHED_LEVEL_100";

	/// Токен Adjust для ивента "Достигнут уровень 300"
	public const string EVENT_REACHED_LEVEL_300 = "YOUR_EVENT_TOKEN_REACHED_LEVEL_300";

	/// Токен Adjust для ивента "Первый опрос рекламного видеоролика"
	public const string EVENT_REWARDED_VIDEO_1 = "YOUR_EVENT_TOKEN_REWARDED_VIDEO_1";
	
	/// Токен Adjust для ивента "Опрос рекламного видеоролика 10 раз"
	public const string EVENT_REWARDED_VIDEO_10 = "YOUR_EVENT_TOKEN_REWARDED_VIDEO_10";
	
	/// Токен Adjust для ивента "Опрос рекламного видеоролика 70 раз"
	public const string EVENT_REWARDED_VIDEO_70 = "YOUR_EVENT_TOKEN_REWARDED_VIDEO_70";
	
	/// Токен Adjust для ивента "Опрос рекламного видеоролика 300 раз"
	public const string EVENT_REWARDED_VIDEO_300 = "YOUR_EVENT_TOKEN_REWARDED_VIDEO_300";

	/// Токен Adjust для ивента "Пригласил 10 друзей"
	public const string EVENT_INVITE_10_FRIENDS = "YOUR_EVENT_TOKEN_INVITE_10_FRIENDS";
}
