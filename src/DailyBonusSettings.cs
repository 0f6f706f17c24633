/*
 * Asset of daily-bonus tuning. DailyBonusController reads the cutscene name, the test flag, the
 * circle length and the level gate. The three trailing offsets are seconds for notification
 * scheduling, as their tooltips describe.
 */
using UnityEngine;

    [CreateAssetMenu(fileName = "DailyBonusSettings", menuName = "Settings/DailyBonusSettings")]
    public class DailyBonusSettings : ScriptableObject
    {
        [Space(10)]
        [Tooltip("\"QuestObject\" at folder \"ActionsScriptableObjects\"")]
        public string cutsceneName;
        [Header("Old Daily Bonus")]
        public bool oldDailyBonus;
        [Header("for test")]
        public bool activateLocalBonusSystem;
        [Header("New Daily Bonus")]
        public bool newDailyBonus = true;
        
        [Space(10)]
        public int circleSize = 7;

        [Space(10)]
        public int minimalLevel = 5;

        [Space(10)]
        [Tooltip("Фиксированное время (в секундах) когда покажется уведомление DailyBonus{day}Day12")]
        public int offsetFixed = 43200; //12:00:00 in seconds
        [Tooltip("Время (в секундах) от момента последнего логина, когда покажется уведомление DailyBonus{day}Day24")]
        public int offset24 = 86400; //24:00:00 in seconds
        [Tooltip("Минимальная разница (в секундах) между scheduledTime24 и scheduledTimeFixed для показа DailyBonus{day}Day24")]
        public int minOffsetDifference = 7200; //02:00:00 in seconds
    }
