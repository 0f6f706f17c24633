using TMPro;
using UnityEngine;

namespace LineEvent
{
    /// <summary>
    /// The line event's part of the window shown before a level: the player's level on the line.
    /// It opens only while the event has an active part the player can still advance in.
    /// </summary>
    public class UILineTasksForLevelPart : UIEventWindow
    {
        [SerializeField] protected TMP_Text levelLabel;

        protected LineEventItem m_LineEventItem;

        public override void Init(InGameEvents.CompositeEventItem item)
        {
            base.Init(item);
            m_LineEventItem = item as LineEventItem;
        }

        public override void OpenWindow()
        {
            if (m_LineEventItem == null)
            {
                return;
            }

            LineEventPart part = m_LineEventItem.GetActivePart();
            if (!part || !part.IsActive || !part.IsAvailable)
            {
                return;
            }

            if (levelLabel != null)
            {
                levelLabel.text = m_LineEventItem.CurrentLevel.ToString();
            }

            base.OpenWindow();
        }
    }
}
