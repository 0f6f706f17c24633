/*
 * Base class for cutscene actions: a stage sets ParentStage, starts the node, ticks it through
 * Update while it runs, and removes it once CurrentState is Completed. Subclasses override Start,
 * Update, Finish and ForceFinish and call the base versions to move the state.
 */
using System;
using System.ComponentModel;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    public class ActionNode : Node
    {
        /// <summary>
        /// RunningDetached lets the owning stage start the next node while this one still runs.
        /// </summary>
        public enum State
        {
            Waiting = 0,
            Running = 1,
            RunningDetached = 2,
            Completed = 3
        }

        [DefaultValue(false)]
        public bool DoNotWaitForFinish;

        [NonSerialized]
        public State CurrentState;

        public ActionStage ParentStage;

        /// <summary>
        /// Needs ParentStage to be set, since it reads through it.
        /// </summary>
        public Quest ParentQuest { get { return ParentStage.ParentQuest; } }

        /// <summary>
        /// True for both Running and RunningDetached, unlike IsRunning, which counts only Running.
        /// </summary>
        public bool isRunning()
        {
            if (CurrentState == State.Running || CurrentState == State.RunningDetached)
            {
                return true;
            }
            return false;
        }

        public virtual void Start()
        {
            CurrentState = State.Running;
            if (DoNotWaitForFinish)
            {
                CurrentState = State.RunningDetached;
            }
        }

        public virtual void Finish()
        {
            CurrentState = State.Completed;
        }

        public virtual void ForceFinish()
        {
            CurrentState = State.Completed;
            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.LogFormat("Action {0} finished forcefully", GetType().ToString());
            }
        }

        public virtual void Update()
        {
        }
        public virtual void Create(Quest parent, ActionStage stage)
        {
            DoNotWaitForFinish = false;
            ParentStage = stage;
        }

        public bool IsRunning()
        {
            return CurrentState == State.Running;
        }

        public bool IsCompleted()
        {
            return CurrentState == State.Completed;
        }
        [NonSerialized]
        public int invokeId;

        /// <summary>
        /// Works on a clone so the asset's own state is untouched, and keeps ticking that clone
        /// through InvokeHelper; DebugDo stops the repeated call by invokeId once the clone no
        /// longer runs.
        /// </summary>
        [ContextMenu("Debug Run")]
        public void DebugRun()
        {
            var o = Clone() as ActionNode;
            o.Start();

            o.invokeId=InvokeHelper.Invoke(o.DebugDo, 0.0001f, true);
        }

        public void DebugDo()
        {
            if (isRunning())
                Update();
            else
                InvokeHelper.StopRepeatedInvoke(invokeId);
        }
    }
}
