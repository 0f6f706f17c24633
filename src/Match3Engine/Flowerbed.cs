/*
 * Runs a locked, gravity-free block whose crush behavior is delegated to one of two IFlowerbedImpl
 * strategies, chosen in Awake from typeFlowerbed. Initialize sets the block's level from the
 * number of level sprites and shows the target sprite in every chip slot. It then hands the block
 * to the chosen implementation. TryCrush forwards to the implementation only while the level is
 * unfinished.
 */
using Match3Engine.Core.Ability;
using Match3Engine.FlowerbedImpl;
using static Match3Engine.Core.Ability.Interact;
using UnityEngine;
using Match3Engine.Core.EventSystem;
using Core.InputModule.Handlers;

namespace Match3Engine
{
	public class Flowerbed : Block
	{
		public enum TypeFlowerBed
		{
			DisActiveRopes,
			ActiveRopes
		}
		[SerializeField]
		public ParticleSystem processParticles;
		[SerializeField]
		public Transform[] chipSlots;
		[SerializeField]
		public TypeFlowerBed typeFlowerbed;
		[SerializeField]
		public SpriteRenderer[] levelSprites;

		/// <summary>
		/// Set once in Awake from typeFlowerbed and cleared in OnDestroy.
		/// </summary>
		IFlowerbedImpl _impl;

		private void Awake()
        {
			_impl = GetImpl(typeFlowerbed);
            processParticles.Stop();

			FieldAssistant.main.CacheItem(this);
		}

        private void OnDestroy()
        {
			_impl = null;
			FieldAssistant.main.RemoveCachedItem(this);
        }

        public override void Initialize()
        {
			slot.locked = true;
			slot.gravity = false;
			// The block's level equals the number of level sprites, for example 3 sprites give
			// level 3.
			level = levelSprites.Length;
			eventCountBorn = SessionAssistant.EventCount;
			SetTargetsSprites();

			_impl.Initialize(this);
		}

        /// <summary>
        /// Crushes are ignored once the level logic reports it is finished; otherwise
        /// eventCountBorn is refreshed before delegating.
        /// </summary>
        public override  void TryCrush()
        {
			if (!SessionAssistant.logic.IsFinished)
			{
				eventCountBorn = SessionAssistant.EventCount;
				_impl.TryCrush(this);
			}
        }

		/// <summary>
		/// Toggles only the first count slots, capped at chipSlots.Length; for example, count 5
		/// with 3 slots toggles 3.
		/// </summary>
		public void SetVisibleFuitsOnBox(bool visible, int count)
        {
			for (int i = 0; i < count && i < chipSlots.Length; ++i)
			{
				chipSlots[i].gameObject.SetActive(visible);
			}
		}

		/// <summary>
		/// Any enum value outside the two listed cases returns null.
		/// </summary>
		private IFlowerbedImpl GetImpl(TypeFlowerBed implType)
		{
			switch (implType)
			{
				case TypeFlowerBed.DisActiveRopes:
					return new DisActiveRopesImpl();
				case TypeFlowerBed.ActiveRopes:
					return new ActiveRopesImpl();
			}

			return null;
		}

		private void SetTargetsSprites()
        {
			for (int i = 0; i < chipSlots.Length; ++i)
			{
				// Every slot shows sprites[id], so id must be a valid index into sprites.
				chipSlots[i].GetComponent<SpriteRenderer>().sprite = sprites[id];
			}
		}
    }
}
