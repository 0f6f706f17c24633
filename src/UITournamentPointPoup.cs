/*
 * Popup window that exposes its score text label to other code as read-only.
 */
using UnityEngine;
using TMPro;

public class UITournamentPointPoup : UIEventWindow {

    [SerializeField]
    protected TMP_Text scoreText;

    public UITournamentPointPoup() {

    }

    public TMP_Text ScoreText {
        get {
            return scoreText;
        }
    }
}
