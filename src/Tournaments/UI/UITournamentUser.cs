/*
 * Displays one leaderboard row from a TournamentUserLeaderBoardData. OnOriginSet fills the rank,
 * name and score texts, resets the avatar to the default sprite and marks that a real avatar is
 * still needed. SetRank picks the background, rank icon and reward icon sprites by 1-based rank,
 * and falls back to showing the number as text when no icon exists for that rank.
 */
using Tournaments.Network;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace Tournaments.UI
{
	public class UITournamentUser : UIObject<TournamentUserLeaderBoardData> {
		public enum Rank
		{
			Default = 0,
			First = 1,
			Second = 2,
			Third = 3
		}

		[Header("Components")]
		public Image backImage;
		public TMPro.TMP_Text rankText;
		public Image rankIcon;
		public Image avatar;
		public TMPro.TMP_Text userName;
		public TMPro.TMP_Text scoreText;
		public Image rewardIcon;

		[Header("Sprites")]
		public Sprite defaultAvatar;
		[Expanded]
		public SpriteArraySO backSprites;

		[Expanded]
		public SpriteArraySO rankSprites;

		[Expanded]
		public SpriteArraySO rewardSprites;

		Rank m_rankState = Rank.Default;

		/// <summary>
		/// The container clears this once it has requested an avatar; OnOriginSet sets it again, so
		/// a reused row loads its new avatar.
		/// </summary>
		[System.NonSerialized]
		public bool needAvatar = true;

		protected override void OnOriginSet () {
			SetRank(Origin.rank);
			rankText.text = Origin.rank.ToString();
			userName.text = Origin.name;
			scoreText.text = Origin.score.ToString();
			avatar.overrideSprite = defaultAvatar;
			needAvatar = true;
		}

		protected void SetRank(int rank) {
			// Non-positive ranks leave every sprite and icon untouched.
			if (rank <= 0) {
				return;
			}

			// Ranks 1 to 3 map to their own Rank value and anything higher becomes Default (0), so
			// rank 7 gives Default.
			Rank type = (rank <= 3)? (Rank)rank : 0;
			// The sprite update is skipped only when both the stored state and the new state are
			// Default, for example rank 5 following rank 4.
			if (m_rankState != type || type != 0) {
				m_rankState = type;
				// rank - 1 indexes the array; ranks past its end reuse the last background sprite,
				// or null if the array is empty.
				if (rank <= backSprites.array.Length) {
					backImage.overrideSprite = backSprites.array[rank - 1];
				} else {
					backImage.overrideSprite = backSprites.array.LastOrDefault();
				}

				// Ranks that have an icon hide the number text; ranks past the icon list show the
				// number instead.
				if (rank <= rankSprites.array.Length) {
					rankIcon.overrideSprite = rankSprites.array[rank - 1];
					rankIcon.enabled = true;
					rankText.enabled = false;
				} else {
					rankText.SetText(rank.ToString());
					rankIcon.enabled = false;
					rankText.enabled = true;
				}
			}

			// rewardSprites may be null; only ranks within its length get a reward icon, and all
			// others hide it.
			if (rewardSprites != null && rank <= rewardSprites.array.Length) {
				rewardIcon.overrideSprite = rewardSprites.array[rank - 1];
				rewardIcon.enabled = true;
			} else {
				rewardIcon.enabled = false;
			}
		}

	}
}
