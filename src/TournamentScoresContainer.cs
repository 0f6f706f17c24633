/*
 * Shows a tournament score in a text label, either as plain digits or through a numeric format
 * string.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class TournamentScoresContainer : MonoBehaviour
{
    public RectTransform baseRoot;
    public Animator animator;
    public TMP_Text scoresLabel;

    /// <summary>
    /// The custom numeric format pads to six digits, so a score of 42 shows as "000042".
    /// </summary>
    public const string SIX_SIGNS_FORMAT = "000000";

    public void SetTournamentScores(int scores)
    {
        scoresLabel.text = scores.ToString();
    }

    public void SetTournamentScores(int scores, string format)
    {
        scoresLabel.text = scores.ToString(format);
    }
}
