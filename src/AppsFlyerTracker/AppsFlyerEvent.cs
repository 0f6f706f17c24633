/*
 * Base for configurable AppsFlyer events kept as Node assets. It holds the event id sent to the
 * SDK, an optional save id with a flag for send-once tracking, and a mutable parameter dictionary.
 * Subclasses decide when an event is sent through IsReady.
 */
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace AppsFlyerTracker
{
    /// <summary>
    /// Appsflyer base event.
    /// </summary>
    public abstract class AppsFlyerEvent : Node
    {
        /// <summary>
        /// Event id.
        /// </summary>
        [SerializeField]
        protected string id;

        /// <summary>
        /// Save event id.
        /// </summary>
        [SerializeField]
        protected string saveId;

        /// <summary>
        /// Should be saved.
        /// </summary>
        [SerializeField]
        protected bool shouldBeSaved;

        /// <summary>
        /// This dictionary lives for as long as the event asset does, so its values stay between
        /// sends unless ClearParameters is called.
        /// </summary>
        Dictionary<string, string> eventParameters = new Dictionary<string, string>();

        /// <summary>
        /// Returns the live dictionary, not a copy. The controller passes it straight to
        /// trackRichEvent.
        /// </summary>
        public Dictionary<string, string> EventParameters
        {
            get { return eventParameters; }
        }

        public string Id
        {
            get { return id; }
        }

        public string SaveId
        {
            get { return saveId; }
        }

        public bool ShouldBeSaved
        {
            get { return shouldBeSaved; }
        }

        /// <summary>
        /// Check event is reday to sent.
        /// </summary>
        public abstract bool IsReady();

        /// <summary>
        /// Keeps the first value for a key and silently ignores later ones, so callers clear the
        /// dictionary before they refresh a value.
        /// </summary>
        public void AddParameter(string key, string value)
        {
            if (!eventParameters.ContainsKey(key))
            {
                eventParameters.Add(key, value);
            }
        }

        /// <summary>
        /// Needed before re-adding a key whose value changes; see SessionTime in the controller.
        /// </summary>
        public void ClearParameters()
        {
            eventParameters.Clear();
        }
    }
}
