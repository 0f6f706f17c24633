/*
 * A chip that holds a number of extra moves and grants them to the session when it is destroyed.
 * It registers in the FieldAssistant cache while it exists. A nearby match or an explosion
 * destroys it, but a match on the chip itself does not. On destruction a collect effect flies to
 * the moves label and, once the flight time has passed, the chip's count is applied as ExtraMoves.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Core.EventSystem;
using Random = UnityEngine.Random;

namespace Match3Engine
{
	public class CapChip : Chip
	{

		[SerializeField]
		private SpriteRenderer _viewRenderer;
		[SerializeField]
		private Sprite[] _viewSprites;

		private int _movesCount = 1;


		protected override void Awake()
		{
			base.Awake();
			FieldAssistant.main.CacheItem(this);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			FieldAssistant.main.RemoveCachedItem(this);
		}

		/// <summary>
		/// set moves count in chip
		/// </summary>
		public void SetMoveCount(int value)
		{
			// A value of zero or less keeps the previous count but still refreshes the view; for
			// example, SetMoveCount(3) shows sprite index 2.
			if (value > 0) _movesCount = value;
			SetView(_movesCount - 1);
		}

		/// <summary>
		/// returns moves count in chip
		/// </summary>
		public int GetMoveCount()
		{
			return _movesCount;
		}

		/// <summary>
		/// set chip view
		/// </summary>
		/// <param name="view">index of the view sprite</param>
		private void SetView(int view)
		{
			// An index outside the sprite array leaves the current sprite in place.
			if (view >= 0 && view < _viewSprites.Length)
				_viewRenderer.sprite = _viewSprites[view];
		}

		

		protected override bool DoMatch(MatchInfo info)
		{
			return true;
		}
		protected override bool DoMatchNear(int nearId)
		{
			Attack();
			return true;
		}

		protected override bool DoExplode(ExplosionInfo info)
		{
			// With MovesCount 10 and lastMovesCount 0, it becomes 11, the first isOnce hit sets it
			// to 10 and attacks, and another isOnce hit at 10 does nothing. A later MovesCount of
			// 9 allows one more hit.
			if (lastMovesCount < SessionAssistant.MovesCount)
				lastMovesCount = SessionAssistant.MovesCount + 1;

			if (info.isOnce)
			{
				if (SessionAssistant.MovesCount < lastMovesCount)
				{
					lastMovesCount = SessionAssistant.MovesCount;
					Attack();
				}
				return true;
			}
			else
			{
				Attack();
				return true;
			}
		}
		
		private void Attack()
		{
			if (destroing) return;
			// The flag is set before the routine starts, so further hits do not start a second
			// routine.
			destroing = !destroing;
			StartCoroutine(DestroyRoutine());
		}

		private IEnumerator DestroyRoutine()
		{
			// The processing counter stays raised for the whole routine and is lowered only at its
			// end.
			SessionAssistant.main.processing++;
			Vector3 targetPosition = HUDController.Instance.ProgressPanel.MovesCountLabel.transform.position;
			FlyAnimation flyChip = ContentAssistant.main.GetItem<FlyAnimation>("MoveCapCollectEffect", transform.position);
			float flyDuration = flyChip.FlyTo(new Vector3(targetPosition.x, targetPosition.y, 0f), Vector3.one, 1f);
			float startFlyTime = Time.realtimeSinceStartup;
			artRootComponent.gameObject.SetActive(false);
			EventManager.Notify((IJellyEventHandler n) => { n.OnChipDestroy(parentSlot.slot); });
			ParentRemove();
			AudioAssistant.Shot("ChipCrush");
			// Elapsed real time is scaled by timeScale so that the remaining wait matches the
			// scaled time that WaitForSeconds uses.
			if ((Time.realtimeSinceStartup - startFlyTime) * Time.timeScale < flyDuration)
				yield return new WaitForSeconds(flyDuration - (Time.realtimeSinceStartup - startFlyTime) * Time.timeScale);

			AudioAssistant.Shot("Buy_Additional_Moves");
			SessionAssistant.logic.ApplyGoods(new ExtraMoves() { Count = _movesCount });
			Destroy(gameObject);
			Destroy(flyChip.gameObject);
			SessionAssistant.main.processing--;
		}


	}
}
