/*
 * Base class for match-3 task logic. Every level hook (start, first move, exit, quit, extra
 * boosters, rewards, chain ends, collected items, session end) is a virtual no-op, and every
 * routine is an empty coroutine, so subclasses override only what they need. Instances compare by
 * the serialized priority m_Prior.
 */
using System.Collections;
using Match3Engine.Core.EventSystem;
using UnityEngine;

namespace Match3Engine
{
    public abstract class Match3TaskLogic : IMatch3TaskLogic
    {
        [SerializeField]
        protected int m_Prior;
        
        #region -> Confing
        
        public int Prior { get => m_Prior; set => m_Prior = value; } 
        
        #endregion

        #region -> Methods

        /// <summary>
        /// Each of these routines ends at its first step with yield break, so a caller waiting on
        /// one resumes without delay.
        /// </summary>
        public virtual IEnumerator FinishLevelRoutine() { yield break; }
        public virtual IEnumerator NoTimeRoutine()      { yield break; }
        public virtual IEnumerator NoMovesRoutine()     { yield break; }
        public virtual IEnumerator LizzardRunAwayRoutine() { yield break; }

        public virtual void StartLevel() { }
        public virtual void TryExitFromLevel(System.Action doTryAgain, System.Action doExit) { }
        public virtual void QuitLevel() { }
        public virtual void SetExtraBoosters() { }

        public virtual void FirstMove() { }
        

        public virtual void SendRewardsAfterConvert(System.Collections.Generic.List<Match3Level.LevelReward> rewards)
        {
        }

        public virtual void SendRewardsBeforeConvert(System.Collections.Generic.List<Match3Level.LevelReward> rewards)
        {
        }

        public virtual void ExplosiveChainEnd(Vector3 pos, int length)
        {
        }

        public virtual void AddCollectItem(int slotId, int count)
        {
        }

        public virtual void EndSession()
        {
        }
        
        #endregion

        #region IComparable<IMatch3TaskLogic> Members

        /// <summary>
        /// Compares by priority alone. The lower Prior orders first: 2 against 5 gives -1. Equal
        /// priorities give 0, so their relative order is left to the sort used.
        /// </summary>
        public int CompareTo(IMatch3TaskLogic other)
        {
            return Prior > other.Prior ? 1 : (Prior < other.Prior ? -1 : 0);
        }

        #endregion
    }
}
