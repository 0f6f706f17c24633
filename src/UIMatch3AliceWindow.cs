using UnityEngine;

/// <summary>
/// Slides one of two tweened panels in or out, chosen by happy; the other panel is left untouched.
/// </summary>
public class UIMatch3AliceWindow : UIBaseWindow {
  public UITweenMoveAnimation HappyAliceTrans;
  public UITweenMoveAnimation SadAliceTrans;

  public void ShowAlice( bool happy ) {
    if ( happy ) {
      HappyAliceTrans.ShowElement();
    } else {
      SadAliceTrans.ShowElement();
    }
  }
  public void HideAlice( bool happy ) {
    if ( happy ) {
      HappyAliceTrans.HideElement();
    } else {
      SadAliceTrans.HideElement();
    }
  }
}
