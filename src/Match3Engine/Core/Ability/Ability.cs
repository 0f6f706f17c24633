/*
 * Base for one layer of a piece's ability stack. Subclasses implement the event, focus and layer
 * methods that AbilityRoot calls from the top of its stack down, and return true from an event to
 * stop it there. Lock flags are set per component in the inspector and read by AbilityRoot, which
 * combines them with its own.
 */
using UnityEngine;
using static Match3Engine.Core.Ability.Interact;
using Core.InputModule.Handlers;

namespace Match3Engine.Core.Ability
{
	public abstract class Ability : MonoBehaviour, IAbility
	{

		#region abstract methods

		public abstract void OnFocused ();
		public abstract void OnUnfocused ();
		public abstract int GetLayer();
		public abstract void SetLayer( int layer );
		public abstract bool OnMatch ( MatchInfo info );
		public abstract bool OnExplode ( ExplosionInfo info );
		public abstract bool OnMatchNear ( int nearId  );
		public abstract bool OnPressDown ( IHandlerVisitor visitor );
		public abstract bool OnPressUp ( IHandlerVisitor visitor );
		public abstract bool OnClick ( IHandlerVisitor visitor );
		public abstract bool OnSwap ( IHandlerVisitor visitor, Side swapSide );
		public abstract bool OnMove ( IHandlerVisitor visitor, Vector3 position );

		#endregion
		

		/// <summary>
		/// Set by AbilityRoot.AddAbility and cleared by RemoveAbility.
		/// </summary>
		private AbilityRoot _root;

		[SerializeField]
		protected bool _lockSwap = false;
		[SerializeField]
		protected bool _lockDestroy = false;
		[SerializeField]
		protected bool _lockGravity = false;
		[SerializeField]
		protected bool _lockMatch = false;
		[SerializeField]
		protected bool _lockReplace = false;
		[SerializeField]
		protected bool _lockMatchNear = false;
		[SerializeField]
		protected bool _lockShuffle = false;
        /// <summary>
        /// Collapse is locked by default, unlike every other lock here.
        /// </summary>
        [SerializeField]
        protected bool _lockCollapse = true;
		protected int lastMovesCount = 100000;

        /// <summary>
        /// Position is the root's cell, so reading it before a root is set throws.
        /// </summary>
        public int X
        {
            get
            {
                return _root.X;
            }
        }

        public int Y
        {
            get
            {
                return _root.Y;
            }
        }

		/// <summary>
		/// The setters ignore the value, so these locks come only from the serialized fields or
		/// from a subclass writing them.
		/// </summary>
		public bool LockSwap
		{
			get
			{
				return _lockSwap;
			}
			set
			{
				// do nothing
			}
		}

		public bool LockDestroy
		{
			get
			{
				return _lockDestroy;
			}
			set
			{
				// do nothing
			}
		}

		public bool LockGravity
		{
			get
			{
				return _lockGravity;
			}
			set
			{
				// do nothing
			}
		}

		public bool LockMatch
		{
			get
			{
				return _lockMatch;
			}
			set
			{
				// do nothing
			}
		}

		public bool LockReplace
		{
			get
			{
				return _lockReplace;
			}
			set
			{
				// do nothing
			}
		}

		public bool LockMatchNear
		{
			get
			{
				return _lockMatchNear;
			}
			set
			{
				// do nothing
			}
		}

		public bool LockShuffle
		{
			get
			{
				return _lockShuffle;
			}
			set
			{
				// do nothing
			}
		}
        public bool LockCollapse
        {
            get
            {
                return _lockCollapse;
            }
            set
            {
                // do nothing
            }
        }

        public AbilityRoot GetRoot ()
		{
			return _root;
		}

		public void SetRoot ( AbilityRoot root )
		{
			_root = root;
		}
	}
}
