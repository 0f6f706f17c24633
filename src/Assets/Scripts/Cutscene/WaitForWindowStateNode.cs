/*
 * Looks up a window by id at start and finishes once that window reaches m_State, checked each
 * Update.
 */
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [NodeGroup("UI")]
    public class WaitForWindowStateNode : ActionNode
    {
        [SerializeField]
        protected string m_WindowId;
        [SerializeField]
        protected UIBaseWindow.WindowState m_State;

        protected UIBaseWindow m_Window;

        public override void Start()
        {
            base.Start();

            m_Window = MonoSingleton<UIMainController>.Instance.GetWindow(m_WindowId);
        }

        public override void Update()
        {
            base.Update();
            
            // A window that was not found does not hold the node, so it finishes on its first
            // Update.
            if(m_Window && m_Window.CurrentState != m_State)
            {
                return;
            }
            
            Finish();
        }
    }
}
