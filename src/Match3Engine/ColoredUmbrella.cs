/*
 * Runs a two-stage umbrella chip tied to one color. It takes damage from matches, explosions and
 * adjacent matches of its own color. The first hit moves it from stage 2 to stage 1 with a sound
 * and an animation. The second hit collects it toward a task with TargetId 1027, if such a task
 * exists, and destroys it. Later hits do nothing.
 */
using Match3Engine.Core.Ability;
using System;
using static Match3Engine.Core.Ability.Interact;
using System.Collections.Generic;
using UnityEngine;
using Match3Engine.Core.EventSystem;
using Core.InputModule.Handlers;

namespace Match3Engine
{
	public class ColoredUmbrella : Chip
	{
		[SerializeField]
		protected string collectEffectKey;
		/// <summary>
		/// One SpriteList per color, where sprites[1] is the stage-2 image and sprites[0] the
		/// stage-1 image.
		/// </summary>
		public List<SpriteList> stageSpriteList;
		public SpriteRenderer _spriteRenderer1;
		public SpriteRenderer _spriteRenderer2;
		protected int _stage;
		protected int _color;

		protected override void Awake()
		{
			base.Awake();
			FieldAssistant.main.CacheItem(this);
		}

		public void Initialize(int stage, int color)
		{
			_stage = stage;
			_color = color;

			// The color is clamped to the list range; for example, color 7 with five lists uses
			// index 4.
			int index = Mathf.Clamp(_color, 0, stageSpriteList.Count - 1);
			_spriteRenderer1.sprite = stageSpriteList[index].sprites[1];
			_spriteRenderer2.sprite = stageSpriteList[index].sprites[0];
			_spriteRenderer1.gameObject.SetActive(stage == 2);
			_spriteRenderer2.gameObject.SetActive(stage == 1);
		}

		protected override bool DoExplode(ExplosionInfo info)
		{
			// A once-only explosion damages the chip at most once per move, using the same
			// lastMovesCount comparison as other chips.
			if (info.isOnce)
			{
				if (SessionAssistant.MovesCount < lastMovesCount)
				{
					lastMovesCount = SessionAssistant.MovesCount;
					Attack();
				}
				return true;
			}
			Attack();
			return true;
		}

		public override bool OnMatchNear(int nearId)
		{
			// Neighbour matches of any other color are ignored before the base handler runs.
			return nearId == _color ? base.OnMatchNear(nearId) : false;
		}

		protected override bool DoMatchNear(int nearId)
		{
			if (nearId == _color)
			{
				Attack();
				return true;
			}
			return false;
		}

		protected override bool DoMatch(MatchInfo info)
		{
			Attack();
			return true;
		}

		private void Attack()
		{
			// Stage 2 drops to 1, stage 1 drops to 0 and starts collection, and stage 0 ignores
			// the hit.
			if (_stage == 2)
			{
				_stage--;
				AudioAssistant.Shot("Umbrella_Open");
				UpdateStage(_stage);
            }
			else if (_stage == 1)
			{
				_stage--;
				StartCoroutine(CollectRoutine());
            }
		}

		protected void UpdateStage(int stage)
		{
			int index = Mathf.Clamp(_color, 0, stageSpriteList.Count - 1);
			
			if (stage == 2)
			{
				_spriteRenderer1.gameObject.SetActive(true);
				_spriteRenderer2.gameObject.SetActive(false);
			}
            else
			{
				// Any stage other than 2 plays the change animation instead of swapping renderers.
				animController.Play("ChipChange");
			}
		}

		private System.Collections.IEnumerator CollectRoutine()
		{
			int c = Mathf.Clamp(_color, 0, stageSpriteList.Count - 1);
			var _collectLevelLogic = SessionAssistant.logic as CollectLevelLogic;
			// Collects only when the level has a task with TargetId 1027; the chip is destroyed
			// either way.
			var flowerbedTask = _collectLevelLogic.TaskList.Find(x => x.TargetId == 1027);
			if (flowerbedTask != null)
            {
				SessionAssistant.main.processing++;
				var param = new CollectItemData
				{
					id = this.id,
					item = transform,
					bornPos = transform.position,
					prefabName = $"{collectEffectKey}_{c}",
					upScale = 1f,
				};
				var isCollected = _collectLevelLogic.Collect(param);
				SessionAssistant.main.processing--;
            }

			Destroy(gameObject);
			yield return null;
		}

		protected override bool DoClick(IHandlerVisitor visitor)
        {
            visitor.OnClick(this);
            return true;
        }

		protected override void OnDestroy()
        {
            // Notifies block-destroy handlers with the slot before base.OnDestroy runs.
            destroing = true;
            EventManager.Notify<IBlockDestroyEventHandler>(
                (n) => { n.OnBlockDestroy(parentSlot.slot); }
            );
            base.OnDestroy();

            FieldAssistant.main.RemoveCachedItem(this);
        }
	}

	[Serializable]
	public class SpriteList
	{
		public List<Sprite> sprites;
	}
}
