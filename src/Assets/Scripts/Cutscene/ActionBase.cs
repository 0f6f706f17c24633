/*
 * Base cutscene action with a small state machine. A new action is Waiting, Start moves it to
 * Running, or to RunningDetached when DoNotWaitForFinish is set, and Finish or ForceFinish move it
 * to Completed. Subclasses override Start, Update, Finish and ReadXml and call the base versions
 * so that the state and ParentStage stay set.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    public class ActionBase
    {
        public enum State
        {
            Waiting,
            Running,
            RunningDetached,
            Completed
        }

        public Quest ParentQuest
        {
            // Reads through ParentStage, so a stage must be assigned by Create or ReadXml first.
            get { return ParentStage.ParentQuest; }
        }

        public State CurrentState;
        
       public bool DoNotWaitForFinish;

        public ActionStage ParentStage;

        /// <summary>
        /// Unlike IsRunning below, this also counts detached actions as running.
        /// </summary>
        public bool isRunning()
        {
            if (CurrentState == State.Running || CurrentState == State.RunningDetached) {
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
                Debug.LogFormat("Action {0} finished forcefully", GetType().ToString());
        }

        public virtual void Update()
        {
            
        }

        public virtual void Create(Quest parent, ActionStage stage)
        {
            // Clears DoNotWaitForFinish, so a reused instance starts again as an action that is
            // waited for.
            DoNotWaitForFinish = false;
            ParentStage = stage;
        }

        /// <summary>
        /// Returns false; overriding parsers return true after a successful read.
        /// </summary>
        public virtual bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage = null)
        {
            ParentStage = stage;
            return false;
        }

        public bool IsRunning()
        {
            if (CurrentState == State.Running)
                return true;

            return false;
        }

        public bool IsCompleted()
        {
            if (CurrentState == State.Completed)
                return true;

            return false;
        }
    }
}
