/*
 * Scores a tournament event as a best-result race. AddScores keeps, per tournament part, only a
 * new result above the stored individual score and uploads the gain. Init also charges an entry
 * cost in the event's own currency when a matching match-3 level was left started.
 */
using Assets.Scripts.Core;
using UnityEngine;

[CreateAssetMenu(menuName = "SpecialEvent/SeamlessAnimalTournamentItem")]
public class SeamlessAnimalTournamentEventItem : TournamentEventItem
{
    public override void Init()
    {
        base.Init();

        ChecvelraNixFailLevel();
    }

    /// <summary>
    /// Only a higher result counts, and equal or lower results leave the part untouched. Example:
    /// IndividualScore 40 and scores 55 give LastScores 40, Scores 55 and an upload value of 15.
    /// </summary>
    public override void AddScores(int scores)
    {
        m_ScoreData.Clear();

        for (var i = 0; i < parts.Count; i++)
        {
            var part = parts[i] as TournamentPart;

            if (null != part && scores > part.IndividualScore)
            {
                part.LastScores = part.IndividualScore;
                part.Scores = scores;
                part.IndividualScore = scores;

                m_ScoreData.Add(new Tournaments.Network.TournamentScoreData
                {
                    type = part.type.ToString(),
                    value = scores - part.LastScores
                });
            }
        }
        
        if (m_ScoreData.Count > 0)
        {
            UploadScores();
        }
    }

    /// <summary>
    /// Returns Scores of the first TournamentPart found, or 0 when parts holds none.
    /// </summary>
    public int GetScoreValue()
    {
        for (var i = 0; i < parts.Count; i++)
        {
            var part = parts[i] as TournamentPart;

            if (null != part)
            {
                return part.Scores;
            }
        }
        return 0;
    }

    protected void ChecvelraNixFailLevel()
    {
        if (MonoSingleton<GameController>.Instance.IsMatch3LevelWasStarted())
        {
            // Both stored progress fields must match before 3 units are taken.
            if (StorageController.Instance.Progress.mlt == Match3Engine.Match3Type.EventWithOwnCurrency.ToString() &&
                StorageController.Instance.Progress.mk == "SeamlessAnimal")
            {
                MonoSingleton<GameController>.Instance.TrySubstractCurrency(3, SoftCurrencyType.SeamlessAnimal);
            }
        }
    }
}
