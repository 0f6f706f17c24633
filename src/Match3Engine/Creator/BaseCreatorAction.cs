using UnityEngine;

namespace Match3Engine.Creator
{
    /// <summary>
    /// A tool of the old level editor: CreatorControlAssistant holds the selected one and applies
    /// it to every cell clicked. The selected tool shows its hover mark.
    /// </summary>
    public abstract class BaseCreatorAction : MonoBehaviour
    {
        /// <summary>
        /// Shown while this tool is the selected one.
        /// </summary>
        [SerializeField] protected GameObject hover;

        public abstract void DoAction(CreatorSlot slot);

        public virtual void ActiveHover()
        {
            if (hover)
            {
                hover.SetActive(true);
            }
        }

        public virtual void DisActiveHover()
        {
            if (hover)
            {
                hover.SetActive(false);
            }
        }
    }
}
