/*
 * Shows the outcome of a finished tournament: a localized title picked by tournament type, an
 * overview line with the rank formatted in, the score and the rank. SetData fills the texts first
 * and then calls SetRank. SetRank shows a medal sprite from the type's sprite set for ranks 1 to
 * 3, and the rank number for lower ranks. It also picks a reward sprite by rank, using a default
 * sprite once the rank runs past the reward array.
 */
using Tournaments.Network;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Tournaments.UI
{
    public class UITournamentResultPopup : UIPopupWindow
    {
        private const string TITLE_DAY = "Tournament.ResultDay";
        private const string TITLE_WEEK = "Tournament.ResultWeek";
        private const string TITLE_MONTH = "Tournament.ResultMonth";
    
        private const string OVERVIEW = "Tournament.GetRewardOverview";
    
        [HeaderAttribute("UITournamentEndPopup")]
        public TMP_Text titleText;
        public TMP_Text overviewText;
        public TMP_Text scoreText;
        public TMP_Text rankText;
        public Image rankIcon;
        public Image rewardIcon;

        [Expanded]
        public SpriteArraySO[] rankSpritesByType;

        [Expanded]
        public SpriteArraySO rewardSprites;
        public Sprite defaultRewardSprite;
        
        public void SetData(TournamentEventItem.TournamentType type, int scores, int rank) {
            titleText.text = Language.Get(TitleKey(type), "Tournaments");
            // The rank is the only argument passed to the localized format string.
            overviewText.text = string.Format(Language.Get(OVERVIEW, "Tournaments"), rank);
            scoreText.text = scores.ToString();
            rankText.text = rank.ToString();
            
            SetRank(rank, type);
        }

        private void SetRank(int rank, TournamentEventItem.TournamentType type)
        {
            // A type with no sprite set returns here, so the icons and the rank text keep whatever
            // state they already had.
            if ((int)type >= rankSpritesByType.Length)
                return;
            
            // Ranks 1 to 3 map to elements 0 to 2 (rank 2 shows element 1), and the icon replaces
            // the rank text.
            if (rank <= 3) {
                rankIcon.sprite = rankSpritesByType[(int)type].array[rank - 1];
                rankIcon.enabled = true;
                rankText.enabled = false;
            } else {
                rankIcon.enabled = false;
                rankText.enabled = true;
            }

            // Reward sprites are indexed the same way: with 5 sprites, rank 5 uses element 4 and
            // rank 6 falls back to defaultRewardSprite.
            if (rank <= rewardSprites.array.Length)
            {
                rewardIcon.sprite = rewardSprites.array[rank - 1];
            }
            else
            {
                rewardIcon.sprite = defaultRewardSprite;
            }
        }

        /// <summary>
        /// Any type other than day, week or month yields an empty key, and that empty key is still
        /// passed to Language.Get.
        /// </summary>
        public string TitleKey(TournamentEventItem.TournamentType type)
        {
            switch (type) {
                case TournamentEventItem.TournamentType.day:
                    return TITLE_DAY;
                case TournamentEventItem.TournamentType.week:
                    return TITLE_WEEK;
                case TournamentEventItem.TournamentType.month:
                    return TITLE_MONTH;
                default:
                    return string.Empty;
            }
        }
    }
}
