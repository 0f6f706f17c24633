/*
 * Opens a window as a popup and, by default, finishes the node when that popup closes. With
 * DoNotWaitForFinish set, it finishes right after opening and the close callback does nothing. An
 * exception while finding or opening the popup is logged and ends the node.
 */
using System;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [NodeGroup("UI")]
    public class OpenPopupNode : OpenWindowNode
    {
        protected UIPopupWindow m_Popup;

		public OpenPopupNode() : base()
		{

		}

		/// <summary>
		/// Replaces the base OpenWindow instead of calling it, so finishing depends on the popup
		/// closing and not on the window opening.
		/// </summary>
		protected override void OpenWindow()
		{
            try
            {
                SetWindow();

                if (m_Popup != null)
                    m_Popup.OpenPopup(OnClosePopupWindow, InQueue);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Finish();
            }

			if (DoNotWaitForFinish)
				Finish();
		}

        protected override void SetWindow()
        {
            base.SetWindow();

			// A window that is not a UIPopupWindow makes this cast throw, which OpenWindow catches
			// and logs.
			m_Popup = (UIPopupWindow)m_Window;
        }

        protected virtual void OnClosePopupWindow(PopupCallbackParameters obj)
        {
            if(!DoNotWaitForFinish)
                Finish();
        }
    }

}
