using Assets.Scripts.Cutscene;
using UnityEngine;

namespace FacebookTracker
{
    /// <summary>
    /// Facebook base event.
    /// </summary>
    public abstract class FacebookEvent : Node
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
        /// Facebook events carry no parameters. Only Id is sent.
        /// </summary>
        public string Id
        {
            get { return id; }
        }

        public string SaveId
        {
            get { return saveId; }
        }

        /// <summary>
        /// Checked by FacebookController.TrackEvent against the same stored list the AppsFlyer
        /// tracker uses.
        /// </summary>
        public bool ShouldBeSaved
        {
            get { return shouldBeSaved; }
        }

        /// <summary>
        /// Check event is reday to sent.
        /// </summary>
        public abstract bool IsReady();
    }
}
