/*
 * Tournament notification that, on each score update, flies a "+N" label for the points gained
 * since LastScores. When that animation completes, it moves LastScores up to the current total.
 */
using UnityEngine;

public class UITournamentWithFlyObjectNotification : UITournamentNotification
{
    [SerializeField]
    protected bool byIndividualScore;
    [SerializeField]
    protected FlyAnimationWithTextData flyAnimation;

    protected int collected;
    protected UIPopupWindow window;

    public override void UpdateScore()
    {
        if (!flyAnimation.flyObject)
        {
            return;
        }

        // byIndividualScore chooses whether the gain is measured from IndividualScore or from
        // Scores.
        if (byIndividualScore)
        {
            collected = m_TournamentPart.IndividualScore - m_TournamentPart.LastScores;
        }
        else
        {
            collected = m_TournamentPart.Scores - m_TournamentPart.LastScores;
        }

        // Nothing is sent when the gain is zero or negative; for example, Scores 120 with
        // LastScores 100 sends "+20".
        if (collected > 0)
        {
            flyAnimation.Send(string.Format("+{0}", collected), () =>
            {
                // The callback runs after the animation, so it first checks that the part is still
                // set.
                if (m_TournamentPart == null) return;
                        m_TournamentPart.LastScores = byIndividualScore ? m_TournamentPart.IndividualScore : m_TournamentPart.Scores;
            });
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The fly animation gets its own cleanup after the base cleanup.
        flyAnimation.OnDestroy();
    }
}
