/*
 * Extends the special pack view with an old price, a discount badge and a countdown timer,
 * refreshed after the base UpdateElements. Timed offers start the UIUpdater on UpdateTimerText
 * with a one-second interval. Once the offer is expired or its seconds left go negative,
 * UpdateTimerText closes the window. Non-timed offers stop the updater and hide the timer.
 */
using UnityEngine; 
using TMPro; 
using System; 

public class UISpecialOfferPack : UISpecialPack {
  public TMP_Text _oldPriceTextElement;
  public GameObject _percentRoot;
  public TMP_Text _percentTextElement1;
  public GameObject _timerElement;
  public UIUpdater _timerUpdater;
  public TMP_Text _timerTextElement;

  public override void UpdateElements() {
    base.UpdateElements();

    if (_oldPriceTextElement != null) {
      _oldPriceTextElement.text = _specialOffer.GetLocalizedOldPriceText();
    }

    UpdatePercentElements();
    UpdateTimerElemets();
  }

  private void UpdatePercentElements() {
    if (_percentRoot != null) {
      // The badge is hidden at zero percent or less, though its text is still set.
      _percentRoot.SetActive(_specialOffer.Percent > 0);
      _percentTextElement1.text = string.Format("-{0}%", _specialOffer.Percent);
    }
  }

  private void UpdateTimerElemets() {
    if (_timerElement != null) {
      if (_specialOffer.IsTimedOffer()) {
        _timerUpdater.StartUpdater(UpdateTimerText, 1f);
        _timerElement.SetActive(true);
        // Called directly as well, so the text is filled in during this update and not only
        // through the updater.
        UpdateTimerText();
      }
      else {
        _timerUpdater.StopUpdater();
        _timerElement.SetActive(false);
      }
    }
  }

  private void UpdateTimerText() {
    var numSecLeft = _specialOffer.GetSecondsLeft();
    if (_specialOffer.Expired || numSecLeft < 0) {
      CloseWindow();
      return;
    }

    var ts = new TimeSpan(0, 0, numSecLeft);
    // Flooring TotalHours lets the hours go past 24: 93909 seconds shows as 26:05:09.
    int hours = (int) Math.Floor(ts.TotalHours);
    _timerTextElement.text = string.Format("{0:00}:{1:00}:{2:00}", hours, ts.Minutes, ts.Seconds);
  }
}
