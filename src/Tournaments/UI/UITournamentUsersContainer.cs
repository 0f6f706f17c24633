/*
 * Fills a scrolling leaderboard with pooled UITournamentUser rows, one per entry, stacked
 * userHeight apart, and mirrors the player's own entry in a separate selfPanel. SetData first
 * jumps to a starting row: the previous position, the bottom, or the player's row. After
 * scrollStartDelay it tweens both the scroll and the self panel to the player's current row.
 * Scroll changes, including those made by ScrollToPosition, request avatars only for rows near the
 * visible position. Awake must run before SetData, because it creates the pool.
 */
using System.Collections.Generic;
using Tournaments.Network;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using Random = UnityEngine.Random;


namespace Tournaments.UI
{
	public class UITournamentUsersContainer : MonoBehaviour {

		public ScrollRect scrollrect;
		public UITournamentUser templateUser;
		public UITournamentUserSelf selfPanel;
		public float userHeight;
		public int usersPerScreen;

		public SpriteArraySO[] rankSpritesByType;

		TournamentLeaderBoardData m_leaderBoardData;
		ObjectsPool<UITournamentUser> m_elementsPool;
		[System.NonSerialized]
		public int currentType;
		int m_count = 0;
		int m_selfPos = 0;
		/// <summary>
		/// Counts the indices whose popped row has already been positioned; a popped row is placed
		/// at -i*userHeight only when i reaches this count.
		/// </summary>
		int m_capacity = 0;
		List<UITournamentUser> m_userPanels = new List<UITournamentUser>();

		public float minScrollDuration = 1f;
		public float scrollDurationPerUser = 0.1f;
		public float scrollStartDelay = 0.3f;
		public bool firstTimeScrollFromBottom = true;
		public bool IsFlyFromLastPosition = true;

		public TournamentLeaderBoardData GetLeaderBoard() {
			return m_leaderBoardData;
		}

		/// <summary>
		/// One-based rank of the player's row; it is also 1 when no entry is marked mine.
		/// </summary>
		public int SelfPosition {
			get {
				return m_selfPos+1;
			}
		}

		void Awake() {
			m_elementsPool = new ObjectsPool<UITournamentUser>(templateUser, transform);
			scrollrect.onValueChanged.AddListener(OnScrollValueChanged);
		}

		public void SetData(TournamentLeaderBoardData data, int LastPosition) {
			// LastPosition is one-based, so after this conversion a value of 0 or less becomes
			// invalid and is handled below.
			int lastPos = LastPosition - 1;
			Clear();
			m_selfPos = 0;

			m_leaderBoardData = data;
			TournamentUserLeaderBoardData[] list = data.list;
			m_count = list.Length;

			for (int i = 0; i < m_count; i++) {
				UITournamentUser up = m_elementsPool.Pop();
				if (m_capacity <= i) {
					m_capacity++;
					(up.transform as RectTransform).localPosition = new Vector3(0, -i*userHeight, 0);
				}
				m_userPanels.Add(up);
				up.rankSprites = rankSpritesByType[currentType];

				up.Origin = list[i];
				// Rank is rewritten from list order, so index 0 becomes rank 1, whatever rank the
				// data carried.
				up.Origin.rank = i+1;
				up.gameObject.SetActive(true);

				if (!list[i].mine) {
					up.Origin = list[i];
					GetAvatar(up);
				} else {
					m_selfPos = i;
					selfPanel.gameObject.SetActive(true);
					selfPanel.rankSprites = rankSpritesByType[currentType];
					selfPanel.Origin = list[i];
					// The player's row in the list skips avatar loading, and the self panel loads
					// the avatar instead.
					up.needAvatar = false;
					selfPanel.needAvatar = true;
					GetAvatar(selfPanel);
				}
			}
			scrollrect.content.sizeDelta = new Vector2(0, userHeight*m_count);
			if (!IsFlyFromLastPosition) {
				lastPos = m_selfPos;
			}
			// An out-of-range start falls back to the last row or to the player's row. For
			// example, LastPosition 0 becomes -1 and, with firstTimeScrollFromBottom set, the list
			// starts at m_count-1.
			if (lastPos<0 || lastPos >= m_userPanels.Count) {
				if(firstTimeScrollFromBottom)
				{
					lastPos = m_count-1;
				} else {
					lastPos = m_selfPos;
				}
			}
			ScrollToPosition(lastPos);

			selfPanel.SetTarget(m_userPanels[lastPos].transform);
			// UpdatePos runs at the end of the frame, after the jump scroll has been applied.
			InvokeHelper.Invoke(selfPanel.UpdatePos, new WaitForEndOfFrame());
			if (m_selfPos != lastPos) {
				InvokeHelper.Invoke(()=>{
					// The duration grows with distance: 30 rows at 0.1 s gives 3 s, while 5 rows
					// gives 0.5 s, which is raised to the 1 s minScrollDuration.
					float duration = Mathf.Max(minScrollDuration, scrollDurationPerUser*Mathf.Abs(m_selfPos - lastPos));
					ScrollToPosition(m_selfPos, false, duration);
					selfPanel.SetTarget(m_userPanels[m_selfPos].transform);
					selfPanel.UpdatePos(duration);
				}, new WaitForSeconds(scrollStartDelay));
			}
		}

		public void Clear() {
			int poolSize = m_userPanels.Count;
			// Rows are deactivated and returned to the pool from last to first.
			for (int i = poolSize-1; i >= 0; --i) {
				m_userPanels[i].gameObject.SetActive(false);
				m_elementsPool.Push(m_userPanels[i]);
			}
			m_count = 0;
			m_userPanels.Clear();
			selfPanel.gameObject.SetActive(false);
		}

		public void ScrollToSelf() {
			ScrollToPosition(m_selfPos);
		}

		public void ScrollToPosition(int position, bool force = true, float duration = 0f) {
			float verticalPos = 0f;
			if (m_count > usersPerScreen) {
				// Maps an index to a normalized scroll position where 1 is the top: with 11
				// entries, index 0 gives 1, index 5 gives 0.5 and index 10 gives 0. Lists that fit
				// on one screen are never scrolled.
				verticalPos = 1f - position/(m_count-1f);
				if (force) {
					scrollrect.verticalNormalizedPosition = verticalPos;
				} else {
					DOTween.To(()=>scrollrect.verticalNormalizedPosition, x=>scrollrect.verticalNormalizedPosition = x, verticalPos, duration).SetEase(Ease.InOutCubic);
				}
			}
			// Avatars around the new position are requested at once, even while a tween has only
			// just started.
			OnScrollValueChanged(scrollrect.verticalNormalizedPosition);
		}

		public virtual void GetAvatar(UITournamentUser user) {
			// The flag is cleared before the request, so each row asks at most once until the flag
			// is reset.
			if (user.needAvatar == true) {
				user.needAvatar = false;
				// The avatar Image field is passed by ref, so UpdateAvatar can assign to the row's
				// field directly.
				MonoSingleton<GameController>.Instance.GameSettings.avatarsSettings.UpdateAvatar(user.Origin.aid, user.Origin.fb, ref user.avatar);
			}
		}

		public void OnScrollValueChanged(Vector2 value) {
			OnScrollValueChanged(value.y);
		}

		public void OnScrollValueChanged(float value) {
			// This is the inverse of ScrollToPosition: a value of 0.5 with 11 entries gives row 5.
			// Rows from pos-usersPerScreen through pos+usersPerScreen are requested, clamped to
			// the list.
			int pos = Mathf.FloorToInt((value-1)*(m_count-1)*-1);
			int start = Mathf.Max(0, pos-usersPerScreen);
			int end = Mathf.Min(m_count, pos+usersPerScreen+1);
			for (int i = start; i < end; ++i) {
				GetAvatar(m_userPanels[i]);
			}
		}
	}
}
