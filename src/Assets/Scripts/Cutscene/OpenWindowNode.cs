/*
 * Opens a UI window found by NameId, either at once or through the window queue depending on
 * InQueue. It finishes the node right after the request, without waiting for the window to close.
 * Subclasses change how the window is found through SetWindow, or how it opens through OpenWindow.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{

    [NodeGroup("UI")]
    public class OpenWindowNode : ActionNode
	{
		public string NameId;
		public bool InQueue;

		/// <summary>
		/// Cached after the first lookup. A window preset by SetWindow(UIBaseWindow) is never
		/// replaced by the NameId lookup.
		/// </summary>
		protected UIBaseWindow m_Window;

        public OpenWindowNode() : base()
		{

		}

		public override void Start()
		{
			base.Start();

            OpenWindow();
		}

        public override void ForceFinish()
        {
            base.ForceFinish();

            // Skipping still opens the window, and OpenWindow finishes the node again.
            OpenWindow();
        }

        protected virtual void OpenWindow()
        {
            try
            {
                SetWindow();

                if (m_Window != null)
                {
                    if (!InQueue)
                        m_Window.OpenWindow();
                    else
                        m_Window.OpenWindowInQueue();
                }
            }
            catch (Exception e)
            {
                // A failed lookup or open is logged and ends the node instead of stopping the
                // stage.
                Debug.LogException(e);
                Finish();
            }

            Finish();
        }

        /// <summary>
        /// Looks up by NameId only when no window is set yet, so later calls reuse the same window.
        /// </summary>
        protected virtual void SetWindow()
        {
            if (m_Window == null)
                m_Window = UIMainController.Instance.GetWindow<UIBaseWindow>(NameId);
        }

        public void SetWindow(UIBaseWindow window)
        {
            m_Window = window;
        }
    }

}
