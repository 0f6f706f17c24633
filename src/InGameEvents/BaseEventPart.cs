using Assets.Scripts.Cutscene;

namespace InGameEvents
{
    public abstract class BaseEventPart : Node
    {
        public CompositeEventItem EventItem { get; set; }

        /// <summary>
        /// EventItem has to be assigned before OnInit, because subclasses cast and use it inside
        /// OnInit.
        /// </summary>
        public void Init(CompositeEventItem item)
        {
            this.EventItem = item;
            this.OnInit();
        }

        public abstract void OnInit();

        public virtual void StartEvent()
        {
        }

        public virtual void UpdateEvent()
        {
        }

        public virtual void EndEvent()
        {
        }

        /// <summary>
        /// Check if the event can be started or updated.
        /// </summary>
        public virtual bool IsAvailable
        {
            get { return true; }
        }

        /// <summary>
        /// Void the virtual method and subscrbce into the OnDisable event in a derrived class
        /// If you want to unsubscribe from events
        /// </summary>
        protected virtual void OnDisable()
        {
        }

        /// <summary>
        /// Implement this method if you want to remove links to the listeners of the event
        /// </summary>
        public virtual void OnReset()
        {
        }
    }
}
