/*
 * The player's own leaderboard row. It behaves like the team row, except that the badge comes from
 * the TeamsController's CurrentTeam rather than from the row data. While the row shows a team,
 * UpdateTeam is subscribed to OnUpdateTeam, so a change to the team redraws it. Setting a player
 * origin or destroying the row removes that subscription.
 */
using System.Linq;
using Tournaments.Network;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace Tournaments.UI
{
    public class UITournamentTeamSelf : UITournamentUserSelf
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
            // Unsubscribing on every origin set means a row that has switched to a player no
            // longer redraws itself as a team.
            MonoSingleton<GameController>.Instance.TeamsController.OnUpdateTeam -= UpdateTeam;
            if (Origin.isTeam)
            {
                UpdateTeam();
                // Any earlier subscription is removed above, so the handler is attached once.
                MonoSingleton<GameController>.Instance.TeamsController.OnUpdateTeam += UpdateTeam;
            }
            else
            {
                UpdatePlayer();
            }
        }

        private void OnDestroy()
        {
            // The unsubscribe is skipped when no GameController instance exists.
            if (MonoSingleton<GameController>.HasInstance)
                MonoSingleton<GameController>.Instance.TeamsController.OnUpdateTeam -= UpdateTeam;
        }

        private void UpdateTeam()
        {
            UpdateBase();
            transformScore.anchoredPosition = teamScorePosition.anchoredPosition;
            var teams = MonoSingleton<GameController>.Instance.TeamsController;
            // The badge is read from CurrentTeam.Badge, not Origin.aid, so the row follows the
            // locally held team data.
            var icon = Teams.TeamsController.getBadgeIcon(teams.CurrentTeam.Badge);
            var back = Teams.TeamsController.getBadgeBack(teams.CurrentTeam.Badge);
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
            // Unlike the other rows, this sets backImage.sprite rather than overrideSprite, so any
            // override sprite already on the image still takes precedence.
            backImage.sprite = backSprites.array.LastOrDefault();
        }

        private void UpdateBase()
        {
            // Rank and score are written through string interpolation. The result matches ToString
            // for these values.
            rankText.text = $"{Origin.rank}";
            rankText.enabled = true;
            userName.text = Origin.name;
            scoreText.text = $"{Origin.score}";
        }
    }
}
