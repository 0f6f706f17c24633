using UnityEngine;
using UnityEngine.Events;

namespace MonoBehaviourEvents
{
    /// <summary>
    /// Lets code listen for a moment a prefab marks itself: the prefab's animation (or timeline)
    /// event calls Invoke, and every listener added with AddListener runs.
    /// </summary>
    public class CallbackEvent : MonoBehaviour
    {
        [SerializeField]
        private UnityEvent onCallback = new UnityEvent();

        public void AddListener(UnityAction action)
        {
            onCallback.AddListener(action);
        }

        public void Invoke()
        {
            onCallback.Invoke();
        }
    }
}
