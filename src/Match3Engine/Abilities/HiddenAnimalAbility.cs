/*
 * Drives an animal that sits inside a HiddenAnimalBlockChip. It reads that chip as its root, keeps
 * its sprite order in step with the row, and plays hide, appear and action triggers on the
 * animator. Hide, MoveTo and Appear each start a coroutine and report back through a callback, so
 * a caller can chain a hide, a series of one-slot moves and an appear. A move hands the ability
 * from one block chip to another. Collect removes it from its root and destroys it, and subclasses
 * report the collection before doing so.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.InputModule.Handlers;
using Match3Engine.Core;
using Match3Engine.Core.Ability;
using static Match3Engine.Core.Ability.Interact;
using UnityEngine;

namespace Match3Engine.Abilities
{
	public abstract class HiddenAnimalAbility : Match3Engine.Core.Ability.Ability
	{
		private const string HIDE_TRIGGER = "hide";
		private const string APPEAR_TRIGGER = "appear";
		private const string ACTION_TRIGGER = "action";

		[SerializeField]
		private float speed;

		[SerializeField]
		protected Animator animator;

		[SerializeField]
		private ArtRootComponent component;

		[SerializeField]
		private float fadeDelay = 0.7f;

		private int startOrder;

		/// <summary>
		/// White with zero alpha. Hide fades toward it and Appear fades back to opaque white.
		/// </summary>
		private static Color transparent = new Color(1f, 1f, 1f, 0f);

		public override int GetLayer()
		{
			return component.GetOrderLayer();
		}

		/// <summary>
		/// Plays the action trigger only while the root block is open (level 1). The click is never
		/// consumed, because the method always returns false.
		/// </summary>
		public override bool OnClick(IHandlerVisitor visitor)
		{
			HiddenAnimalBlockChip hiddenAnimalBlockChip = GetRoot() as HiddenAnimalBlockChip;
			if (hiddenAnimalBlockChip && hiddenAnimalBlockChip.IsOpen)
			{
				animator.SetTrigger(ACTION_TRIGGER);
			}
			return false;
		}

		public override bool OnExplode(ExplosionInfo info)
		{
			HiddenAnimalBlockChip hiddenAnimalBlockChip = GetRoot() as HiddenAnimalBlockChip;
			// Uses the same once-per-move gate as the block chip, so a once-only explosion acts at
			// most one time for each MovesCount value.
			if (lastMovesCount < SessionAssistant.MovesCount)
			{
				lastMovesCount = SessionAssistant.MovesCount + 1;
			}
			if (info.isOnce)
			{
				if (SessionAssistant.MovesCount < lastMovesCount)
				{
					lastMovesCount = SessionAssistant.MovesCount;
					// The animator runs only while the root is at level 2 and is switched off at
					// any other level.
					animator.enabled = hiddenAnimalBlockChip.Level == 2;
				}
				return false;
			}
			animator.enabled = hiddenAnimalBlockChip.Level == 2;
			return false;
		}

		public override void OnFocused()
		{
		}

		public override bool OnMatch(MatchInfo info)
		{
			return false;
		}

		public override bool OnMatchNear(int nearId)
		{
			HiddenAnimalBlockChip hiddenAnimalBlockChip = GetRoot() as HiddenAnimalBlockChip;
			animator.enabled = hiddenAnimalBlockChip.Level == 2;
			return false;
		}

		public override bool OnMove(IHandlerVisitor visitor, Vector3 position)
		{
			return false;
		}

		public override bool OnPressDown(IHandlerVisitor visitor)
		{
			return false;
		}

		public override bool OnPressUp(IHandlerVisitor visitor)
		{
			return false;
		}

		public override bool OnSwap(IHandlerVisitor visitor, Side swapSide)
		{
			return false;
		}

		public override void OnUnfocused()
		{
		}

		public override void SetLayer(int layer)
		{
		}

		public void Init()
		{
			// The base order is stored apart from the row offset so MoveRoutine can reapply the
			// offset for another row without it piling up. The offset is field height minus Y, the
			// same offset the block chip's front sprite uses.
			startOrder = GetLayer();
			component.SetOrderLayer(startOrder + (FieldAssistant.main.field.height - base.Y));
			HiddenAnimalBlockChip hiddenAnimalBlockChip = GetRoot() as HiddenAnimalBlockChip;
			animator.enabled = hiddenAnimalBlockChip.IsOpen;
		}

		public void MoveTo(Slot targetSlot, Action<Slot, Slot> callback)
		{
			StartCoroutine(MoveRoutine(targetSlot, callback));
		}

		/// <summary>
		/// Steps toward the target at speed units per second, one step per frame.
		/// </summary>
		private IEnumerator MoveRoutine(Slot targetSlot, Action<Slot, Slot> callback)
		{
			Vector3 startPosition = base.transform.position;
			Vector3 targetPosition = targetSlot.transform.position;
			HiddenAnimalBlockChip targetChip = targetSlot.GetChip() as HiddenAnimalBlockChip;
			while (targetPosition != base.transform.position)
			{
				base.transform.position = Vector3.MoveTowards(base.transform.position, targetSlot.transform.position, speed * Time.deltaTime);
				yield return new WaitForEndOfFrame();
				// If the target block is gone, already holds an animal or is being destroyed, the
				// move is abandoned. The animal snaps back and its own root becomes the target, so
				// the hand-over below re-attaches it where it was.
				if (!targetChip || targetChip.IsAnimalInside || targetChip.IsDestroing)
				{
					base.transform.position = startPosition;
					HiddenAnimalBlockChip root = GetRoot() as HiddenAnimalBlockChip;
					targetSlot = root.parentSlot.slot;
					targetChip = root;
					break;
				}
			}
			// The ability leaves its old root and joins the target chip, which shakes. The layer
			// is then recomputed from startOrder and the current Y.
			GetRoot().RemoveAbility(this);
			targetChip.AddAbility(this, false);
			targetChip.Shake();
			component.SetOrderLayer(startOrder + (FieldAssistant.main.field.height - base.Y));
			Slot t = FieldAssistant.main.GetSlot(base.X, base.Y);
			EventHelper.SafeCall(callback, t, targetSlot);
		}

		public void Hide(Action callback = null)
		{
			// The fade and the hide trigger start together. The callback runs once the hide clip
			// has played.
			component.Fade(transparent, 0.05f, fadeDelay);
			StartCoroutine(PlayTriggerAnimation(HIDE_TRIGGER, callback));
		}

		public void Appear(Action callback = null)
		{
			component.Fade(Color.white, 0.05f, 0f);
			// The animator stays off unless the root block is open.
			animator.enabled = ((HiddenAnimalBlockChip)GetRoot()).IsOpen;
			StartCoroutine(PlayTriggerAnimation(APPEAR_TRIGGER, callback));
		}

		private IEnumerator PlayTriggerAnimation(string triggerId, Action callback)
		{
			animator.SetTrigger(triggerId);
			// Two frames pass so the animator acts on the trigger before its current state on
			// layer 0 is read. The wait is then the clip length divided by its speed multiplier:
			// 1.2 s at speed 2 waits 0.6 s.
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			AnimatorStateInfo currentAnimation = animator.GetCurrentAnimatorStateInfo(0);
			yield return new WaitForSeconds(currentAnimation.length / currentAnimation.speedMultiplier);
			EventHelper.SafeCall(callback);
		}

		public virtual void Collect()
		{
			// Detaches from the root before destroying, so the root no longer lists this ability.
			GetRoot().RemoveAbility(this);
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
