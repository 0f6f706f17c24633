/*
 * Base for logic that hooks into match-3 level events. Every routine is an iterator that yields
 * nothing and every callback is empty, so subclasses override only the steps they need. Logics are
 * ordered by Prior through CompareTo, with lower priorities sorting first and equal priorities
 * comparing as equal.
 */
using Match3Engine;
using Match3Engine.Core.EventSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public abstract class CoreTaskLogic : ICoreTaskLogic, IEventHandler, IComparable<ICoreTaskLogic>
    {
        [SerializeField]
        protected int m_Prior;

        public int Prior
        {
            get
            {
                return m_Prior;
            }
            set
            {
                m_Prior = value;
            }
        }

        public virtual IEnumerator LevelSetupRoutine()
        {
            yield break;
        }

        public virtual IEnumerator FinishLevelRoutine()
        {
            yield break;
        }

        public virtual IEnumerator NoTimeRoutine()
        {
            yield break;
        }

        public virtual IEnumerator NoMovesRoutine()
        {
            yield break;
        }

        public virtual IEnumerator LizzardRunAwayRoutine()
        {
            yield break;
        }

        public virtual IEnumerator UnshuffleFinishLevelRoutine()
        {
            yield break;
        }

        public virtual void StartLevel ()
        {
        }

        public virtual void QuitLevel ()
        {
        }

        public virtual IEnumerator SetExtraBoosters ()
        {
            yield break;
        }

        public virtual void FirstMove ()
        {
        }

        public virtual void SendRewardsAfterConvert(List<Match3Level.LevelReward> rewards)
        {
        }

        public virtual void SendRewardsBeforeConvert(List<Match3Level.LevelReward> rewards)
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

        /// <summary>
        /// other must not be null, since its Prior is read directly.
        /// </summary>
        public int CompareTo(ICoreTaskLogic other)
        {
            // With Prior 3 against 5 the result is -1, 5 against 3 gives 1, and 4 against 4 gives
            // 0.
            if (this.Prior == other.Prior)
                return 0;

            return this.Prior > other.Prior ? 1 : -1;
        }
    }
}
