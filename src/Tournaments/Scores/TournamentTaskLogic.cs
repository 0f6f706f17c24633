/*
 * Counts tournament points earned in one match-3 level and shows them in the HUD and in the
 * end-of-level windows. The bomb, rainbow and rocket handlers add ScoreConstants values to
 * m_CurrentScores and start a flying label that then tweens the HUD counter.
 * SendRewardsAfterConvert stores the day, week and month totals from before the level, adds the
 * level's points to the tournament item and reports analytics. FinishLevelRoutine animates those
 * stored totals upward, so SendRewardsAfterConvert must run first; otherwise the previous totals
 * are still zero. Losing windows get a listener that zeroes the points when the player declines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Match3Engine;
using Match3Engine.Core.EventSystem;
using Match3Engine.Explosions;
using Match3Engine.Memento;
using Match3Engine.ObjectPool;
using Match3Level;
using Tournaments.Scores;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Tournaments.Scores
{
	/// <summary>
	/// Points per special piece: a fixed value per rocket; rainbow indexed 0 for a single and 1 for
	/// a mix; bomb indexed by explosion radius, with entries only for radii 0 to 3.
	/// </summary>
	public static class ScoreConstants
	{
		public const int scoresByRocket = 20;
		public static int[] scoresByRainbow = new int[] {25, 100};
		public static int[] scoresByBomb = new int[] {10, 20, 30, 40};
	}

	public class TournamentTaskLogic : Match3TaskLogic, IBombDestroyHandler, IRainbowHandler, IRocketDestroyHandler
	{
		protected int m_CurrentScores;
		protected TournamentEventItem m_TournamentEventItem;
		protected TournamentScoresContainer m_ScoresContainer;
		/// <summary>
		/// Totals before this level's points are added. FinishLevelRoutine tweens these fields in
		/// place, so after the animation they hold the new totals.
		/// </summary>
		protected int prevScoresMonth;
		protected int prevScoresWeek;
		protected int prevScoresDay;
		protected int newScoresMonth;
		protected int newScoresWeek;
		protected int newScoresDay;
		/// <summary>
		/// Shared by the HUD counter tween and the end-of-level tween.
		/// </summary>
		private Sequence sequence;
		/// <summary>
		/// uiMinScores is the value the HUD counter currently shows, and uiMaxScores is the total
		/// it is heading for. Each collected batch raises the target, and the counter tweens on
		/// from its current value, so overlapping collections keep counting up instead of
		/// restarting.
		/// </summary>
		private int uiMinScores = 0;
		private int uiMaxScores = 0;

		public TournamentTaskLogic(TournamentEventItem eventItem)
		{
			m_CurrentScores = 0;
			m_TournamentEventItem = eventItem;
		}

		public int CurrentScores
		{
			get { return m_CurrentScores; }
		}

		public TournamentEventItem TournamentEventItem
		{
			get { return m_TournamentEventItem; }
		}

		public TournamentScoresContainer ScoresContainer
		{
			get { return m_ScoresContainer; }
		}

		/// <summary>
		/// Takes the HUD scores container and shows it at zero. It must be set before any
		/// special-piece handler runs, because DoCollectScores reads its label position.
		/// </summary>
		public override void StartLevel()
		{
			m_ScoresContainer = HUDController.Instance.ProgressPanel.TournamentScoresContainer;
			m_ScoresContainer.gameObject.SetActive(true);
			UILevelCompleteWindow window = UIMainController.Instance.GetWindow<UILevelCompleteWindow>("LevelComplete");
			m_CurrentScores = 0;
			m_ScoresContainer.SetTournamentScores(m_CurrentScores, "000000");
		}

		/// <summary>
		/// The quit pop-up shows the points about to be lost, but only when some were earned.
		/// </summary>
		public override void QuitLevel()
		{
			if (m_CurrentScores != 0)
			{
				UIQuitMatch3Window window = UIMainController.Instance.GetWindow<UIQuitMatch3Window>("QuitMatch3PopUp");
				window.TournamentScoresContainer.SetTournamentScores(m_CurrentScores);
				window.TournamentScoresContainer.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Fills the level-complete window with the previous totals and the gain. It waits until
		/// the window is fully open, then tweens the day, week and month counters together over 2
		/// seconds. Example: a previous week total of 120 and 35 points this level shows "+35" and
		/// tweens 120 to 155.
		/// </summary>
		public override IEnumerator FinishLevelRoutine()
		{
			UILevelCompleteWindow completeLevelWindow =
				UIMainController.Instance.GetWindow<UILevelCompleteWindow>("LevelComplete");
			completeLevelWindow.dayScores.text = prevScoresDay.ToString();
			completeLevelWindow.weekScores.text = prevScoresWeek.ToString();
			completeLevelWindow.monthScores.text = prevScoresMonth.ToString();
			completeLevelWindow.tournamentContainer.SetActive(true);
			completeLevelWindow.currentScores.text = "+" + m_CurrentScores.ToString();
			yield return new WaitUntil(() => completeLevelWindow.IsWindowCompletelyOpen());
			newScoresMonth = prevScoresMonth + m_CurrentScores;
			newScoresWeek = prevScoresWeek + m_CurrentScores;
			newScoresDay = prevScoresDay + m_CurrentScores;
			sequence = DOTween.Sequence();
			// Join puts all three tweens at the start of the sequence so they run side by side.
			// Each setter writes the interpolated value back to its prev field and label. The
			// routine returns right after Play, without waiting for the tweens to finish.
			sequence.Join(DOTween.To(delegate { return prevScoresDay; },
				x =>
				{
					prevScoresDay = x;
					completeLevelWindow.dayScores.text = prevScoresDay.ToString();
				}, newScoresDay, 2).SetEase(Ease.OutExpo));
			sequence.Join(DOTween.To(delegate { return prevScoresWeek; },
				x =>
				{
					prevScoresWeek = x;
					completeLevelWindow.weekScores.text = prevScoresWeek.ToString();
				}, newScoresWeek, 2).SetEase(Ease.OutExpo));
			sequence.Join(DOTween.To(delegate { return prevScoresMonth; },
				x =>
				{
					prevScoresMonth = x;
					completeLevelWindow.monthScores.text = prevScoresMonth.ToString();
				}, newScoresMonth, 2).SetEase(Ease.OutExpo));
			sequence.Play();
		}

		/// <summary>
		/// Listener for the losing windows: a Denied callback zeroes the level's points, so a later
		/// SendRewardsAfterConvert adds nothing. Other callback types keep the points.
		/// </summary>
		private void ResetCurrentScores(PopupCallbackParameters callbackParams)
		{
			if (callbackParams.CallbackType == PopupCallbackType.Denied)
			{
				m_CurrentScores = 0;
			}
		}

		/// <summary>
		/// With points at stake, registers the reset listener and shows the points in the
		/// out-of-moves window. With zero points the window is left untouched.
		/// </summary>
		public override IEnumerator NoMovesRoutine()
		{
			if (m_CurrentScores != 0)
			{
				UIOutOfMovesWindow outOfMovesWindow = UIMainController.Instance.GetWindow<UIOutOfMovesWindow>("OutOfMoves");
				outOfMovesWindow.AddListener(ResetCurrentScores);
				outOfMovesWindow.TournamentScoreContainer.SetTournamentScores(m_CurrentScores);
				outOfMovesWindow.TournamentScoreContainer.gameObject.SetActive(true);
			}

			yield return null;
		}

		/// <summary>
		/// Unlike the other losing routines, this registers the listener even with zero points and
		/// does not display the score.
		/// </summary>
		public override IEnumerator NoTimeRoutine()
		{
			UITimeUpWindow outOfTimeWindow = UIMainController.Instance.GetWindow<UITimeUpWindow>("TimeUp");
			outOfTimeWindow.AddListener(ResetCurrentScores);
			yield return null;
		}

		public override IEnumerator LizzardRunAwayRoutine()
		{
			if (m_CurrentScores != 0)
			{
				UILizardRunAwayWindow lizzardRunWindow =
					UIMainController.Instance.GetWindow<UILizardRunAwayWindow>("LizardRunAway");
				lizzardRunWindow.AddListener(ResetCurrentScores);
				lizzardRunWindow.TournamentScoreContainer.SetTournamentScores(m_CurrentScores);
				lizzardRunWindow.TournamentScoreContainer.gameObject.SetActive(true);
			}

			yield return null;
		}

		/// <summary>
		/// A mix explosion ignores radius and scores the table entries for both of its radii,
		/// summed and doubled; radii 1 and 2 give (20 + 30) * 2 = 100. A plain bomb takes the entry
		/// for radius; radius 3 gives 40.
		/// </summary>
		public virtual void OnBomb(int radius, IExplosion explosion, Slot slot)
		{
			int scores = 0;
			if (explosion is MixExplosion)
			{
				MixExplosion tmpMix = explosion as MixExplosion;
				ExplosionRadius _explosionRadius = tmpMix.GetExplosionRadius();
				scores = (ScoreConstants.scoresByBomb[_explosionRadius.radiusA] +
				          ScoreConstants.scoresByBomb[_explosionRadius.radiusB]) * 2;
				m_CurrentScores += scores;
			}
			else
			{
				scores = ScoreConstants.scoresByBomb[radius];
				m_CurrentScores += scores;
			}

			// The animation runs as a coroutine, so m_CurrentScores is already updated while the
			// HUD counter catches up later.
			InvokeHelper.Invoke(DoCollectScores(scores, slot.transform.position));
		}

		/// <summary>
		/// A single rainbow scores 25 and a mix scores 100.
		/// </summary>
		public virtual void OnRainbow(bool isMix, Slot slot)
		{
			int scores = ScoreConstants.scoresByRainbow[isMix ? 1 : 0];
			m_CurrentScores += scores;
			InvokeHelper.Invoke(DoCollectScores(scores, slot.transform.position));
		}

		public virtual void OnRocket(Slot slot)
		{
			int scores = ScoreConstants.scoresByRocket;
			m_CurrentScores += scores;
			InvokeHelper.Invoke(DoCollectScores(scores, slot.transform.position));
		}

		/// <summary>
		/// Spawns a label showing deltaScores at the piece and flies it to the HUD score label. It
		/// then pops a pooled particle effect there, destroys the label and restarts the HUD
		/// count-up toward the new total.
		/// </summary>
		protected virtual IEnumerator DoCollectScores(int deltaScores, Vector3 bornPosition)
		{
			Vector3 targetPosition = m_ScoresContainer.scoresLabel.transform.position;
			{
				var flyObj = ContentAssistant.main.GetItem<TournamentScoresFlyAnimation>(
					"TournamentScoresSimpleCollectEffect", bornPosition);
				flyObj.transform.SetParent(HUDController.Instance.SpecialItemsRoot);
				flyObj.transform.localScale = Vector2.one;
				flyObj.SetScores(deltaScores);
				flyObj.SetEndFontSize(m_ScoresContainer.scoresLabel.fontSize);
				{
					// Waiting for the duration FlyTo returns makes the particles and the counter
					// update start when the label arrives.
					var flyDuration = flyObj.FlyTo(targetPosition, Vector3.one, 1f);
					yield return new WaitForSeconds(flyDuration);
				}
				Match3Engine.ObjectPool.PoolManager poolManager = SessionAssistant.main.Pool;
				string poolElement = "GetElement_match3";
				AutoPushParticleEffect.Memento memento = new AutoPushParticleEffect.Memento();
				{
					memento.position = targetPosition;
					memento.rotation = Quaternion.identity;
				}
				poolManager.Pop(poolElement, memento);
				Object.Destroy(flyObj.gameObject);
			}
			// The target grows with every batch. Two rockets collected back to back give a target
			// of 40, and the second tween starts from whatever value the first had reached.
			uiMaxScores += deltaScores;
			// Killing a running tween before making the next keeps two tweens from writing the
			// counter at once.
			if (sequence != null && sequence.IsPlaying())
			{
				sequence.Kill();
			}

			sequence = DOTween.Sequence();
			sequence.Append(DOTween.To(delegate { return uiMinScores; },
				x =>
				{
					uiMinScores = x;
					m_ScoresContainer.SetTournamentScores(uiMinScores, "000000");
				},uiMaxScores, 1).SetEase(Ease.OutExpo));
			sequence.Play();
		}

		/// <summary>
		/// Scores are copied from the parts before AddScores, so the prev fields and the analytics
		/// totals are pre-level scores plus this level's. A day total of 300 and 45 points sends
		/// score_d 345 with score_rec 45. The ranking fields are read from the same parts after
		/// AddScores.
		/// </summary>
		public override void SendRewardsAfterConvert(List<LevelReward> rewards)
		{
			TournamentPart day = m_TournamentEventItem.GetTournamentPartByType(TournamentEventItem.TournamentType.day);
			TournamentPart week = m_TournamentEventItem.GetTournamentPartByType(TournamentEventItem.TournamentType.week);
			TournamentPart month = m_TournamentEventItem.GetTournamentPartByType(TournamentEventItem.TournamentType.month);
			prevScoresMonth = month.Scores;
			prevScoresWeek = week.Scores;
			prevScoresDay = day.Scores;
			Match3AnalyiticsController.Instance.SetTournamentScores(m_CurrentScores);
			m_TournamentEventItem.AddScores(m_CurrentScores);
			var info = new TrackTournamentData
			{
				bundleVersion = Match3AnalyiticsController.Instance.bundleVersion,
				levelVersion = Match3AnalyiticsController.Instance.levelVersion,
				ABGroupName = Match3AnalyiticsController.Instance.abGroupName,
				isTutorial = Match3AnalyiticsController.Instance.isTutorial,
				type = Match3AnalyiticsController.Instance.match3Type,
				key = Match3AnalyiticsController.Instance.match3Key,
				levelId = Match3AnalyiticsController.Instance.levelId,
				group_id_d = day.Id,
				group_id_w = week.Id,
				group_id_m = month.Id,
				score_rec = m_CurrentScores,
				score_d = prevScoresDay + m_CurrentScores,
				score_w = prevScoresWeek + m_CurrentScores,
				score_m = prevScoresMonth + m_CurrentScores,
				ranking_d = day.Position,
				ranking_w = week.Position,
				ranking_m = month.Position,
				isDepositor = Match3AnalyiticsController.Instance.iapHistory.IsDepositor()
			};
			AnalyticsController.Instance.TrackTournament(info);
		}
	}
}
