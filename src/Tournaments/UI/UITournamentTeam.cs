/*
 * A leaderboard row that shows either a team or a single player, depending on Origin.isTeam. Both
 * paths write the rank, name and score through UpdateBase and move the score text to the matching
 * layout anchor. A team gets a two-layer badge, taken from the TeamsController sprite arrays by
 * indexes derived from its aid. A player gets the default avatar, a hidden second image, rank and
 * reward icons switched off, and the last back sprite.
 */
using System.Linq;
using Tournaments.Network;
using UnityEngine;
using UnityEngine.UI;

namespace Tournaments.UI
{
    public class UITournamentTeam : UITournamentUser
    {
        public Image avatarSecond;
        public RectTransform transformScore;
        public RectTransform teamScorePosition;
        public RectTransform playerScorePosition;

        private float scoreTextPositionX;

        private void Awake() {
            scoreTextPositionX = transformScore.anchoredPosition.x;
        }

        protected override void OnOriginSet()
        {
            if (Origin.isTeam)
            {
                UpdateTeam();
            }
            else
            {
                UpdatePlayer();
            }
        }

        private void UpdateTeam()
        {
            UpdateBase();
            transformScore.anchoredPosition = teamScorePosition.anchoredPosition;
            var teams = MonoSingleton<GameController>.Instance.TeamsController;
            // The icon and back indexes both come from Origin.aid and are used directly as indexes
            // into BadgeIcons and BadgeBacks.
            var icon = Teams.TeamsController.getBadgeIcon(Origin.aid);
            var back = Teams.TeamsController.getBadgeBack(Origin.aid);
            avatar.overrideSprite = teams.BadgeBacks.array[back];
            avatarSecond.overrideSprite = teams.BadgeIcons.array[icon];
            avatarSecond.gameObject.SetActive(true);
            
            SetRank(Origin.rank);
        }

        private void UpdatePlayer()
        {
            UpdateBase();
            transformScore.anchoredPosition = playerScorePosition.anchoredPosition;
            avatar.overrideSprite = defaultAvatar;
            avatarSecond.gameObject.SetActive(false);
            needAvatar = true;
            rankIcon.enabled = false;
            rewardIcon.enabled = false;
            // The last entry of backSprites is used, or null when that array is empty.
            backImage.overrideSprite = backSprites.array.LastOrDefault();
        }

        private void UpdateBase()
        {
            rankText.text = Origin.rank.ToString();
            rankText.enabled = true;
            userName.text = Origin.name;
            scoreText.text = Origin.score.ToString();
        }
    }
}
