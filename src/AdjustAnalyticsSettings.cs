using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.adjust.sdk;

/// <summary>
/// Контейнер с данными о ивентах для Adjust
/// </summary>
[CreateAssetMenu(menuName = "Settings/Adjust/AdjustAnalyticsSettings")]
public class AdjustAnalyticsSettings : ScriptableObject
{
    /// <summary>
    /// Класс, содержащий данные об одном Ивенте
    /// </summary>
    [Serializable]
    public class EventSettings
    {
        public EventType type; //!< Тип ивента
        public int eventValue; //!< Порядковый номер ивента внутри одного типа
        public string iosToken; //!< Токен Adjust, соответствующий данному ивенту на iOS
        public string androidToken; //!< Токен Adjust, соответствующий данному ивенту на Android
        public int s2sReason;

        /// <summary>
        /// Имя ивента в Facebook Analytics
        /// </summary>
        public string fbEventName; //!< Имя ивента для сопоставления с соответствующим событием в Facebook Analytics
		
		public int regDay;
    }

    /// <summary>
    /// Тип ивента
    /// </summary>
    /// <remarks>
    /// Про SHIFT_VALUE см. соответствующий комментарий в методе <see cref="GetEventSettings" />
    /// </remarks>
    public enum EventType
    {
        BecomeDepositor = 1,
        DayXRetention = 2,
        CompleteTutorial = 3,
        SessionsOnInstallDay = 4,
        ActiveDepositorUpToLevelX = 5,
        ReachLevelX = 6,
        RewardedVideoX = 7,
        MilestoneSecondsOnRD = 8,
        InvitedXFriends = 9,
		ReachedLevelXOnRegdate = 10,
		SessionsX = 11,
		CompletedLevelX = 12,
        ConnectToFacebook = 13,
        OpenBusiness = 14,
        Traininganimals = 15,
        WatchedAdDuringFirstDays = 16,
        Registration = 17,
        InitiateCheckout = 18,
    }

    /// <summary>
    /// Сдвиг, используемый при составлении ключа в Dictionary
    /// </summary>
    /// <remarks>
    /// См. комментарий в методе <see cref="GetEventSettings" />
    /// </remarks>
    private const int SHIFT_VALUE = 16;

    public const int ACTIVE_DEPOSITER_LEVEL = 61;

    /// <summary>
    /// Хранение данных в виде списка.
    /// </summary>
    [SerializeField]
    private EventSettings[] _events;

    /// <summary>
    /// Коллекция, созданная из списка, типы сопоставлены ключам
    /// </summary>
    private Dictionary<int, EventSettings> _dict;
    
    /// <summary>
    /// Получить параметры ивента, по типу этого ивента
    /// </summary>
    /// <param name="type">Тип ивента</param>
    /// <returns>Данные об ивенте</returns>
    /// <remarks>
    /// Ключ составляется из типа ивента по формуле
    /// key = type * 65536 + value.
    /// Т.е. ключ составлен из номера типа в старшем 16-битном бите и номера
    /// значения типа в младшем 16-битном бите.
    /// </remarks>
    public EventSettings GetEventSettings(EventType type, int value = 0)
    {
        // The dictionary is built once on first lookup, so edits to _events after that point are
        // not seen by this overload or by GetEventSettingsRange.
        if (_dict == null)
        {
            CreateDictionary();
        }
        // Packs the type into the high bits and the value into the low 16 bits, e.g. ReachLevelX
        // (6) with value 10 gives 6 * 65536 + 10 = 393226. Values of 65536 or more would collide
        // with the next type.
        int key = ((int) type << SHIFT_VALUE) + value;
        return _dict.ContainsKey(key) ? _dict[key] : null;
    }

    /// <summary>
    /// This overload scans _events linearly and also matches regDay, so entries differing only in
    /// regDay are told apart here but not by the keyed lookup.
    /// </summary>
    public EventSettings GetEventSettings(EventType type, int value = 0, int regDay = 0)
    {
	    // Returns the first match in array order, or null when nothing matches.
	    for (int i = 0; i < _events.Length; i++)
	    {
		    EventSettings settings = _events[i];
		    if (settings.type == type && settings.eventValue == value && settings.regDay == regDay)
		    {
			    return settings;
		    }
	    }

	    return null;
    }

	public IEnumerable<EventSettings> GetEventSettingsRange(EventType type, int from, int to)
	{
		if (_dict == null)
		{
			CreateDictionary();
		}
		// Both bounds are inclusive. Results follow the dictionary's enumeration order, not the
		// order of _events.
		foreach (EventSettings eventSettings in _dict.Values)
		{
			if (eventSettings.type == type && eventSettings.eventValue >= from && eventSettings.eventValue <= to)
			{
				yield return eventSettings;
			}
		}
	}

	/// <summary>
	/// Используется для тестирования. Отсылает все ивенты с iOS-токеном.
	/// </summary>
	public void TestAll()
    {
        for (int i = 0; i < _events.Length; i++)
        {
            var token = _events[i].iosToken;
            // Entries with an empty iosToken are skipped. Every other entry is sent to Adjust as a
            // real event.
            if (!string.IsNullOrEmpty(token))
            {
                AdjustEvent adjustEvent = new AdjustEvent(token);
                Adjust.trackEvent(adjustEvent);
                Debug.Log("Track " + token);
            }
        }
    }

    /// <summary>
    /// Создание dictionary по имеющемуся списку
    /// </summary>
    private void CreateDictionary()
    {
        _dict = new Dictionary<int, EventSettings>();
        for (int i = 0; i < _events.Length; i++)
        {
            // Two entries with the same type and eventValue share a key; the first one in array
            // order is kept, even when their regDay differs.
            int key = ((int)_events[i].type << SHIFT_VALUE) + _events[i].eventValue;
            if (!_dict.ContainsKey(key))
            {
                _dict.Add(key, _events[i]);
            }
        }
    }
	
	[ContextMenu( "DebugWrite")]
	public void DebugWrite()
	{
		string debug = string.Empty;
		foreach ( EventSettings e in _events )
		{  
			// Only entries with a nonzero s2sReason are listed, one line each as reason, type,
			// value.
			if ( e.s2sReason != 0 )
			{
				debug += string.Format( "{0},{1},{2} \n", e.s2sReason, e.type.ToString(),e.eventValue );
			}
		}
		Debug.Log( debug );

	}
}
