/*
 * Hit and destroy behaviour for a toy box variant. Each hit plays pooled crash effects, reveals
 * the toy once the power level is spent, and shows the box sprite for that level. Destruction
 * either collects the toy or plays the destroy animation. Then it removes the box and announces
 * the freed slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Match3Engine;
using Core.InputModule.Handlers;
using DG.Tweening;
using Match3Engine.Core;
using Match3Engine.Core.EventSystem;
using Match3Engine.ObjectPool;

namespace Match3Engine {
	public class ToyBoxBear : ToyBox {

        public ToyBoxBear() : base() { }


        protected override void AttackBox() {
			ObjectPool.PoolManager pManager = SessionAssistant.main.Pool;
			const string redEffect = "RedBoxCrash";
			pManager.Pop(redEffect, new Match3Engine.ObjectPool.AutoPushParticleEffect.Memento() {
				position = this.transform.position,
				rotation = Quaternion.identity
			});

			// The index is clamped to the effect array: level 4 with three effects uses the last
			// one, and a negative level uses the first.
			string attackEffect = crushEffects[Mathf.Clamp(_powerLevel, 0, crushEffects.Length - 1)];
			ObjectPool.PoolManager pManager2 = SessionAssistant.main.Pool;
			pManager2.Pop(attackEffect, new Match3Engine.ObjectPool.AutoPushParticleEffect.Memento() {
				position = this.transform.position,
				rotation = Quaternion.identity
			});

			_toyRenderer.gameObject.SetActive(_toyInside && _powerLevel <= 0);
			AudioAssistant.Shot("Open_Toybox");

			_boxRenderer.sprite = _boxLevelSprites[_powerLevel];
		}


		protected override IEnumerator DestroyRoutine() {
			destroing = true;

			// Held until the box is gone, so the session waits for the collect or the destroy
			// animation.
			SessionAssistant.main.matching++;
			// Read before ParentRemove clears parentSlot, because the final notification needs it.
			Slot slot = this.parentSlot.slot;

			bool collecting = _toyInside && SessionAssistant.logic.Collect(new CollectItemData() {
				id = this.id,
				item = this.transform,
				bornPos = this.transform.position,
				prefabName = "ToyBoxBearCollectEffect",
				upScale = 1f,
			});

			if (collecting) {
				AudioAssistant.Shot("Open_Toybox_Well");
			}
			else {
				AudioAssistant.Shot("ChipCrush");
				animations.PlayDestroyAnimation(animController);
				yield return new WaitWhile(() => animController.isPlaying);
			}
			SessionAssistant.main.matching--;

			ParentRemove();
			UnityEngine.Object.Destroy(this.gameObject);

			EventManager.Notify((IBlockDestroyEventHandler handler) => handler.OnBlockDestroy(slot));
		}
	}
}
