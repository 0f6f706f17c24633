/*
 * Asset of channel, sound, vibration, repeat, grouping and layout options that is passed with each
 * scheduled notification to the notification system.
 */
using UnityEngine;

namespace Notifications
{
    [CreateAssetMenu(menuName = "Scriptable Objects/Notifications/Source")]
    public class NotificationsSource : ScriptableObject
    {
        public string background;
        public string channelId;
        public string channelName;
        public string ticker;

        public int defaults;
        public bool autoCancel;
        public string sound;
        public long[] vibratePattern;
        public long when;

        public bool isRepeating;
        public long interval;

        public int number;
        public bool alertOnce;

        public string group;
        public string sortKey;

        /// <summary>
        /// These four fields default to short key names rather than to colors or images.
        /// </summary>
        public string titleColorKey = "title_color";
        public string bodyColorKey = "body_color";
        public string smallIcon = "small_icon";
        public string largeIcon = "big_icon";
        public string additionalData;
        /// <summary>
        /// Defaults to true, so new assets ask for the custom layout unless it is switched off.
        /// </summary>
        public bool useCustomLayout = true;

    }

}
