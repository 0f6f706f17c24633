/*
 * Keeps a stack of ability components on a board piece, with the top one at index 0, and routes
 * game events through it. Each event is offered to the abilities from the top down until one
 * handles it; the root's own Do* handler runs only when none does. Focus and drawing layers follow
 * the stack: the top ability holds focus, and layers rise by 5 per level from the root up. Each
 * lock flag combines the root's own flag with every ability's.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using System.Linq;
using static Match3Engine.Core.Ability.Interact;
using Core.InputModule.Handlers;

namespace Match3Engine.Core.Ability
{
	public abstract class AbilityRoot : MonoBehaviour, IAbility
	{

		#region abstract methods

		public abstract int X { get; }
		public abstract int Y { get; }
		protected abstract int GetInstanceLayer();
		protected abstract void SetInstanceLayer( int layer );
		public abstract AbilityRoot GetRoot();
		public abstract void SetRoot( AbilityRoot root );
		protected abstract bool DoMatch ( MatchInfo info );
		protected abstract bool DoExplode ( ExplosionInfo info );
		protected abstract bool DoMatchNear ( int nearId  );
		protected abstract void DoFocused ();
		protected abstract void DoUnfocused ();
		protected abstract bool DoPressDown  ( IHandlerVisitor visitor );
		protected abstract bool DoPressUp  ( IHandlerVisitor visitor );
		protected abstract bool DoClick ( IHandlerVisitor visitor );
		protected abstract bool DoSwap ( IHandlerVisitor visitor, Side swapSide );
		protected abstract bool DoMove ( IHandlerVisitor visitor, Vector3 position );

		#endregion

		[SerializeField]
		[FormerlySerializedAs("lockSwap")]
		private bool _lockSwap = false;
		[SerializeField]
		[FormerlySerializedAs("lockDestroy")]
		private bool _lockDestroy = false;
		[SerializeField]
		[FormerlySerializedAs("lockGravity")]
		private bool _lockGravity = false;
		[SerializeField]
		[FormerlySerializedAs("lockMatch")]
		private bool _lockMatch = false;
		[SerializeField]
		[FormerlySerializedAs("lockReplace")]
		private bool _lockReplace = false;
		[SerializeField]
		private bool _lockMatchNear = false;
		[SerializeField]
		private bool _lockShuffle = false;
		/// <summary>
		/// Top first. Items are held as MonoBehaviour and cast to IAbility; only AddAbility
		/// inserts, and its constraint makes every item an IAbility.
		/// </summary>
		private List<MonoBehaviour> _abilities = new List<MonoBehaviour>();

		public bool LockSwap
		{
			get
			{
				bool result = _lockSwap;

				// Stops at the first true, so the piece is locked if the root or any ability is.
				// The setter touches only the root's own flag, so clearing it leaves the
				// abilities' locks in force.
				for ( int i = 0; i < _abilities.Count && !result; i++) {
					result = ( _abilities[i] as IAbility ).LockSwap;
				}

				return result;
			}
			set
			{
				_lockSwap = value;
			}
		}

		public bool LockDestroy
		{
			get
			{
				bool result = _lockDestroy;

				for ( int i = 0; i < _abilities.Count && !result; i++) {
					result = ( _abilities[i] as IAbility ).LockDestroy;
				}

				return result;
			}
			set
			{
				_lockDestroy = value;
			}
		}

		public bool LockGravity
		{
			get
			{
				bool result = _lockGravity;

				for ( int i = 0; i < _abilities.Count && !result; i++) {
					result = ( _abilities[i] as IAbility ).LockGravity;
				}

				return result;
			}
			set
			{
				_lockGravity = value;
			}
		}

		public bool LockMatch
		{
			get
			{
				bool result = _lockMatch;

				for ( int i = 0; i < _abilities.Count && !result; i++) {
					result = ( _abilities[i] as IAbility ).LockMatch;
				}

				return result;
			}
			set
			{
				_lockMatch = value;
			}
		}

		public bool LockReplace
		{
			get
			{
				bool result = _lockReplace;

				for ( int i = 0; i < _abilities.Count && !result; i++) {
					result = ( _abilities[i] as IAbility ).LockReplace;
				}

				return result;
			}
			set
			{
				_lockReplace = value;
			}
		}

		public bool LockMatchNear
		{
			get
			{
				bool result = _lockMatchNear;

				for ( int i = 0; i < _abilities.Count && !result; i++) {
					result = ( _abilities[i] as IAbility ).LockMatchNear;
				}

				return result;
			}
			set
			{
				_lockMatchNear = value;
			}
		}

		public bool LockShuffle
		{
			get
			{
				bool result = _lockShuffle;

				for ( int i = 0; i < _abilities.Count && !result; i++) {
					result = ( _abilities[i] as IAbility ).LockShuffle;
				}

				return result;
			}
			set
			{
				_lockShuffle = value;
			}
		}

		/// <summary>
		/// True when no ability is stacked, so events go straight to the root's Do* handlers.
		/// </summary>
		public bool EmptyAbilityList => _abilities.Count <= 0;
		
		public void AddAbility<T>(T ability, bool setParent = true) where T : MonoBehaviour, IAbility
		{
			int lastLayer;

			// The current top, or the root itself when the stack is empty, loses focus and
			// supplies the base layer for the newcomer.
			if ( 0 < _abilities.Count )
			{
				IAbility focused = _abilities[0] as IAbility;
				focused.OnUnfocused();
				lastLayer = focused.GetLayer();
			} else {
				DoUnfocused();
				lastLayer = GetLayer();
			}

			_abilities.Insert( 0, ability );
			ability.SetRoot( this );

			ability.OnFocused();
			// For example, a root at 10 with no abilities gives the first ability 15, and the next
			// one stacked on it 20.
			ability.SetLayer( lastLayer + 5 );

			if ( setParent ) {
				// With worldPositionStays false the ability keeps its local offset under the
				// piece. The world rotation is reset so it stays upright whatever the piece's
				// rotation.
				ability.transform.SetParent( transform, false );
				ability.transform.rotation = Quaternion.identity;
			}
		}

		public void RemoveAbility<T>( T ability ) where T : MonoBehaviour, IAbility
		{
			// Afterwards the ability now at index 0 is focused, or the root itself when none
			// remain. Layers of the remaining abilities are not recomputed.
			ability.OnUnfocused();
			_abilities.Remove( ability );
			ability.SetRoot( null );


			// Moves the ability to the scene root without destroying it, so the caller keeps it.
			ability.transform.SetParent( null );

			if ( 0 < _abilities.Count )
			{
				IAbility focused = _abilities[0] as IAbility;
				focused.OnFocused();
			} else {
				DoFocused();
			}
		}

		public T GetAbility<T>() where T : MonoBehaviour, IAbility
		{
			T searched = null;
			System.Type searchedType = typeof(T);

			// Only an exact type match counts, searching from the top; a subclass of T is not
			// found here. Returns null when absent.
			for ( int i = 0; i < _abilities.Count && searched == null; i++ ) {
				if ( searchedType == _abilities[i].GetType() ) {
					searched = (T)_abilities[i];
				}
			}

			return searched;
		}

		public T GetAbilityWithDerived<T>() where T : MonoBehaviour, IAbility
		{
			// Returns the first ability from the top that is T or derives from it, or null when
			// there is none.
			return _abilities.Find( x => x is T) as T;
		}

        public IAbility[] GetAbility()
        {
            // Returns a new array, top first, so changing it does not change the stack.
            return _abilities.Select(a => a as IAbility).ToArray();
        }

		public bool OnMatch ( MatchInfo info )
		{
			bool executed = false;

			// The first ability returning true stops the loop, and DoMatch is skipped. With no
			// abilities, or none handling the event, DoMatch decides. Every dispatcher below works
			// the same way.
			for ( int i = 0; i < _abilities.Count && !executed; i++) {
				executed = ( _abilities[i] as IAbility ).OnMatch( info );
			}

			return executed || DoMatch ( info );
		}

		public bool OnExplode ( ExplosionInfo info )
		{
			bool executed = false;

			for ( int i = 0; i < _abilities.Count && !executed; i++) {
				executed = ( _abilities[i] as IAbility ).OnExplode( info );
			}

			return executed || DoExplode ( info );
		}

		/// <summary>
		/// Virtual, unlike the other dispatchers, so a subclass can replace the whole near-match
		/// chain.
		/// </summary>
		public virtual bool OnMatchNear ( int nearId )
		{
			bool executed = false;

			for ( int i = 0; i < _abilities.Count && !executed; i++) {
				executed = ( _abilities[i] as IAbility ).OnMatchNear ( nearId );
			}

			return executed || DoMatchNear ( nearId );
		}

		public bool OnPressDown ( IHandlerVisitor visitor )
		{
			bool executed = false;

			for ( int i = 0; i < _abilities.Count && !executed; i++) {
				executed = ( _abilities[i] as IAbility ).OnPressDown ( visitor );
			}

			return executed || DoPressDown ( visitor );
		}

		public bool OnPressUp ( IHandlerVisitor visitor )
		{
			bool executed = false;

			for ( int i = 0; i < _abilities.Count && !executed; i++) {
				executed = ( _abilities[i] as IAbility ).OnPressUp ( visitor );
			}

			return executed || DoPressUp ( visitor );
		}

		public bool OnClick ( IHandlerVisitor visitor )
		{
			bool executed = false;

			for ( int i = 0; i < _abilities.Count && !executed; i++) {
				executed = ( _abilities[i] as IAbility ).OnClick ( visitor );
			}

			return executed || DoClick ( visitor );
		}

		public bool OnSwap ( IHandlerVisitor visitor, Side swapSide )
		{
			bool executed = false;

			for ( int i = 0; i < _abilities.Count && !executed; i++) {
				executed = ( _abilities[i] as IAbility ).OnSwap ( visitor, swapSide );
			}

			return executed || DoSwap ( visitor, swapSide );
		}

		public bool OnMove ( IHandlerVisitor visitor, Vector3 position )
		{
			bool executed = false;

			for ( int i = 0; i < _abilities.Count && !executed; i++) {
				executed = ( _abilities[i] as IAbility ).OnMove ( visitor, position );
			}

			return executed || DoMove ( visitor, position );
		}
		
		/// <summary>
		/// Only the top ability gets focus events; DoFocused runs only when the stack is empty.
		/// </summary>
		public void OnFocused ()
		{
			if ( 0 < _abilities.Count )
			{
				IAbility focused = _abilities[0] as IAbility;
				focused.OnFocused();
			} else {
				DoFocused();
			}
		}

		public void OnUnfocused ()
		{
			if ( 0 < _abilities.Count )
			{
				IAbility focused = _abilities[0] as IAbility;
				focused.OnUnfocused();
			} else {
				DoUnfocused();
			}
		}

		/// <summary>
		/// Reports the top ability's layer, which AddAbility makes the highest.
		/// </summary>
		public int GetLayer()
		{
			int layer;
			if ( 0 < _abilities.Count )
			{
				layer = (_abilities[0] as IAbility).GetLayer();
			} else {
				layer = GetInstanceLayer();
			}
			return layer;
		}

		public void SetLayer( int layer )
		{
			SetInstanceLayer( layer );

			// Layers step up by 5 from the root through the list from the bottom up. For example,
			// with a root at 10 the abilities get 15, 20 and 25, so index 0 gets the highest layer,
			// as in AddAbility.
			int lastLayer = GetInstanceLayer() + 5;
			IAbility current;
			// Each step reads the layer back, so an ability that changes the number it is given
			// shifts all the ones above it.
			for ( int i = _abilities.Count - 1; i >= 0; i-- )
			{
				current = _abilities[i] as IAbility;
				current.SetLayer( lastLayer );
				lastLayer = current.GetLayer() + 5;
			}
		}

        /// <summary>
        /// Has no root flag: returns true only if some ability has LockCollapse set, and false for
        /// an empty stack. Since Ability defaults it to true, stacking an ability that keeps the
        /// default locks collapse.
        /// </summary>
        public bool LockCollapse()
        {
            for (int index = 0; index < _abilities.Count; index++)
            {
                if ((_abilities[index] as Ability).LockCollapse)
                    return true;
            }

            return false;
        }
	}
}
