/*
 * Task logic with priority 25 that ends a level by opening the sharing window. FinishLevelRoutine
 * hides the HUD, shows the inventory and disables buttons. It passes the level key, type and id to
 * the window, closes it when a share result arrives, and yields until it is fully closed. Without
 * the window it logs an error and ends at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Match3Engine;
using Facebook.Unity;

public class ShareTaskLogic : CoreTaskLogic
{
	protected Share m_Share;
    private const int PRIOR = 25;

    public ShareTaskLogic(Match3Engine.Share share)
    {
        m_Share = share;
        m_Prior = PRIOR;
    }

    public override IEnumerator FinishLevelRoutine()
    {
        HUDController.HideHUD();
        HUDController.ShowInventory();
        HUDController.DisableButtons();
        var _window = MonoSingleton<UIMainController>.Instance.GetWindow<UIMatch3FBSharingWindow>("Match3FBSharingWindow");
        if (_window)
        {
            _window.SetLevelInfo(m_Share.levelKey, m_Share.levelType, m_Share.levelId);
            _window.Callback.AddListener((IShareResult result) =>
            {
                _window.CloseWindow();
                return;
            });
            _window.OpenWindow();
            yield return new WaitUntil(() => _window.IsWindowCompletelyClosed());
        }
        else
        {
            Debug.LogErrorFormat("{0} is null", "Match3FBSharingWindow");
        }
    }
}
