/*
 * Quits the application when EndGameAction is called.
 */
using DG.Tweening;
using UnityEngine;

public class UIQuitGamePopup : UIPopupWindow {
    public void EndGameAction() {
        Application.Quit();
    }
}
