/*
 * Serialized sheet id and key pair that resolves to localized text through Language.Get each time
 * it is asked.
 */
using System;
using UnityEngine;

namespace Notifications
{
    [System.Serializable()]
    public struct NotificationsLocalizationPair
    {
        public string SheetId;
        public string Key;

        public string GetLocalized()
        {
            return Language.Get(Key, SheetId);
        }
    }
}
