/*
 * Defines a base event part whose level hooks mostly just raise a matching public event, so
 * subscribers can react to level start, quit, completion, running out of time or moves,
 * LizzardRunAway, unshuffle finish, first move, reward lists, explosive chain ends and collected
 * items. The coroutine hooks either yield nothing or call the matching notifier once and stop, and
 * subclasses override them to add real work. Parts order themselves by Prior through CompareTo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Match3Engine;
using Match3Level;
using UnityEngine;

namespace InGameEvents
{
    public abstract class CoreTaskLogicEventPart : BaseEventPart, ICoreTaskLogic
    {
        /// <summary>
        /// Serialized so the priority can be set on the component; Prior and CompareTo read this
        /// same field.
        /// </summary>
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


        /// <summary>
        /// Defaults to true, so every part counts as available unless a subclass overrides this.
        /// </summary>
        public virtual bool IsLogicAvailable()
        {
            return true;
        }
       
        public event Action OnCompleteLevel;

        public virtual IEnumerator LevelSetupRoutine()
        {
            yield break;
        }

        /// <summary>
        /// Because this is an iterator, CompleteLevel runs on the first MoveNext of the returned
        /// enumerator, not when the method is called; a caller that never runs the coroutine never
        /// raises OnCompleteLevel. The same holds for the other notifying routines below.
        /// </summary>
        public virtual IEnumerator FinishLevelRoutine()
        {
            CompleteLevel();
            yield break;
        }

        public virtual IEnumerator NoTimeRoutine()
        {
            TimeOver();
            yield break;
        }

        public virtual IEnumerator NoMovesRoutine()
        {
            NoMoves();
            yield break;
        }

        public virtual IEnumerator LizzardRunAwayRoutine()
        {
            LizzardRunAway();
            yield break;
        }

        public virtual IEnumerator UnshuffleFinishLevelRoutine()
        {
            UnshuffleFinishLevel();
            yield break;
        }

        public event Action OnStartLevel;

        public event Action<List<LevelReward>> OnSendRewardsBeforeConvert;

        public event Action<List<LevelReward>> OnSendRewardsAfterConvert;

        public event Action OnTimeRoutine;

        public event Action OnNoMovesRoutine;

        public event Action OnLizzardsRunAway;

        public event Action OnUnshuffleFinishLevel;

        public event Action OnQuitLevel;

        public virtual void StartLevel()
        {
            EventHelper.SafeCall(OnStartLevel);
        }

        public virtual void QuitLevel()
        {
            EventHelper.SafeCall(OnQuitLevel);
        }

        public virtual void CompleteLevel()
        {
            EventHelper.SafeCall(OnCompleteLevel);
        }

        public virtual void TimeOver()
        {
            EventHelper.SafeCall(OnTimeRoutine);
        }

        public virtual void NoMoves()
        {
            EventHelper.SafeCall(OnNoMovesRoutine);
        }

        public virtual void LizzardRunAway()
        {
            EventHelper.SafeCall(OnLizzardsRunAway);
        }

        /// <summary>
        /// Invokes the delegate directly after a null check instead of going through
        /// EventHelper.SafeCall like the other notifiers.
        /// </summary>
        public virtual void UnshuffleFinishLevel()
        {
            if (OnUnshuffleFinishLevel != null)
            {
                OnUnshuffleFinishLevel();
            }
        }

        public virtual void SendRewardsAfterConvert(List<LevelReward> rewards)
        {
            EventHelper.SafeCall(OnSendRewardsAfterConvert, rewards);
        }

        public virtual void SendRewardsBeforeConvert(List<LevelReward> rewards)
        {
            EventHelper.SafeCall(OnSendRewardsBeforeConvert, rewards);
        }

        public virtual IEnumerator SetExtraBoosters()
        {
            yield break;
        }

        public event Action OnSetExtraBoosters;
        public event Action OnFirstMove;

        public virtual void FirstMove()
        {
            EventHelper.SafeCall(OnFirstMove);
        }
        public event Action<Vector3, int> OnExplosiveChainEnd;

        public virtual void ExplosiveChainEnd(Vector3 pos, int length)
        {
            EventHelper.SafeCall(OnExplosiveChainEnd, pos, length);
        }

        public event Action<int, int> OnAddCollectItem;

        public virtual void AddCollectItem(int slotId, int count)
        {
            EventHelper.SafeCall(OnAddCollectItem, slotId, count);
        }

        /// <summary>
        /// Lower Prior sorts first, e.g. Prior 3 against 5 gives -1 and 5 against 3 gives 1; equal
        /// priorities give 0, so their relative order is not fixed here. other must be non-null or
        /// reading other.Prior throws.
        /// </summary>
        public int CompareTo(ICoreTaskLogic other)
        {
            if (Prior == other.Prior)
            {
                return 0;
            }
            if (Prior > other.Prior)
            {
                return 1;
            }
            return -1;
        }

        /// <summary>
        /// Empty by default; subclasses add session cleanup here.
        /// </summary>
        public virtual void EndSession()
        {
        }

        /// <summary>
        /// Defaults to true, so a part reports itself active unless overridden.
        /// </summary>
        public virtual bool IsActive()
        {
            return true;
        }
    }
}
