/*
 * An obstacle with health clamped to 0..4 that loses one point per accepted explosion, using the
 * same one-per-move-count rule for isOnce hits. Its sprite shows stage health-1. When a hit would
 * bring health to 0 or below, it plays its crush effect, passes itself to the session collect flow
 * and destroys itself.
 */
using System;
using Core.InputModule.Handlers;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.ObjectPool;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Match3Engine
{
	public class StatueChip : Chip
	{
		public const int MinHP = 0;
		public const int MaxHP = 4;

		[SerializeField] private SpriteRenderer _bodyRenderer;

		public string collectEffectKey;

		[SerializeField] private string soundKey = "BlockCrush";
		[SerializeField] private string crushEffectKey = "AnimalStatueCrashEffect";

		public Sprite[] stageList;
		private int _healthPoint;
		private bool _attackBlocked;

		public int GetHP
		{
			get { return _healthPoint; }
		}

		public void Initialize(int hp)
		{
			_attackBlocked = false;
			if (hp > StatueChip.MaxHP)
			{
				_healthPoint = StatueChip.MaxHP;
			}
			else if (hp < StatueChip.MinHP)
			{
				_healthPoint = StatueChip.MinHP;
			}
			else
			{
				_healthPoint = hp;
			}

			FieldAssistant.main.CacheItem(this);
			// Stage index is health minus one, so stageList needs MaxHP sprites. A health of 0
			// uses the first sprite.
			SetStage(Mathf.Max(_healthPoint - 1, 0));
		}

		public void Attack(int attackPoint)
		{
			// A statue already at 0 ignores attacks.
			if (StatueChip.MinHP < _healthPoint)
			{
				// Damage must leave health strictly above 0 to only damage the statue. With health
				// 2, a hit of 1 leaves 1 and shows stage 0. With health 1, the same hit collects
				// it.
				if (StatueChip.MinHP < _healthPoint - attackPoint)
				{
					_healthPoint -= attackPoint;
					AudioAssistant.Shot(soundKey);
					SessionAssistant.main.Pool.Pop(crushEffectKey, new AutoPushParticleEffect.Memento
					{
						position = transform.position,
						rotation = Quaternion.identity
					});
					SetStage(_healthPoint - 1);
				}
				else
				{
					_healthPoint = StatueChip.MinHP;
					CollectAnimal();
				}
			}
		}

		protected override bool DoExplode(ExplosionInfo info)
		{
			if (lastMovesCount < SessionAssistant.MovesCount)
			{
				lastMovesCount = SessionAssistant.MovesCount + 1;
			}
			
			if (info.isOnce)
			{
				if (SessionAssistant.MovesCount < lastMovesCount)
				{
					lastMovesCount = SessionAssistant.MovesCount;
					Attack(1);
				}
			}
			else
			{
				Attack(1);
			}

			return true;
		}

		protected override bool DoClick(IHandlerVisitor visitor)
		{
			visitor.OnClick(this);
			return true;
		}
		
		private void SetStage(int stage)
		{
			_bodyRenderer.sprite = stageList[stage];
		}

		private void CollectAnimal()
		{
			AudioAssistant.Shot(soundKey);
			SessionAssistant.main.Pool.Pop(crushEffectKey, new AutoPushParticleEffect.Memento
			{
				position = transform.position,
				rotation = Quaternion.identity
			});
			// The collect result is not checked. The crush effect and removal happen either way.
			SessionAssistant.logic.Collect(new CollectItemData
			{
				id = id,
				item = transform,
				bornPos = transform.position,
				prefabName = collectEffectKey,
				upScale = 1.0f
			});
			var slot = parentSlot.slot;
			ParentRemove();
			Destroy(gameObject);
		}
	}
}
