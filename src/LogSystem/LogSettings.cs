/*
 * Stores logging options as a Unity asset: supported log types as flags, an on switch, and a
 * session count of 1 to 5.
 */
using UnityEngine;
// ReSharper disable InconsistentNaming

namespace LogSystem
{
    [CreateAssetMenu(menuName = "LogSystem/LogSettings", order = -1000)]
    public class LogSettings : ScriptableObject
    {
        [EnumFlags]
        public LogType supportLogTypes;
        public bool enable = true;

        [Range(1, 5)]
        public int sessionsCount = 1;
    }
}
