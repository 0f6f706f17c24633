/*
 * Runs a queue of ActionStages loaded from QuestObject assets. A Read call fills StageQueue and
 * tags every stage with the quest and with this manager as owner. DoStart starts the head stage,
 * and Update ticks the running stages, drops the first finished one and starts the next head. When
 * the queue empties, Stop fires OnQueueFinished and the one-shot OnFinishCallback. Each
 * ActionStage runs its ActionNodes in list order, waiting for a node to finish unless that node's
 * DoNotWaitForFinish is set.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using Assets.Scripts.Quests;
using UnityEngine.Purchasing;

namespace Assets.Scripts.Cutscene
{
    public class ActionManager : MonoSingleton<ActionManager>, IActionOwner
    {
        public string DebugActionList;
        public ActionNode DebugAction;
        /// <summary>
        /// Pending stages; index 0 is the one DoStart starts. It is created in Init, so Init must
        /// run before any other member uses it.
        /// </summary>
        List<ActionStage> StageQueue;
        public bool IsRunning;
        bool _isPaused;
        public bool IsPaused
        {
            get { return _isPaused; }
        }

        public bool IsSceneChanging { get; private set; }

        /// <summary>
        /// Raised from DoStart each time a stage is started from the idle state, which includes
        /// every stage change, not only the first stage.
        /// </summary>
        public static event Action OnQueueStarted;
        public static event UnityAction OnQueueFinished;

        public static string ParentAction { get; set; }
        /// <summary>
        /// One-shot callbacks: Stop invokes them and then clears them, while SoftStop clears them
        /// without invoking them.
        /// </summary>
        private static Action OnFinishCallback;

        public static void AddOnFinishCallback(Action action)
        {
            ActionManager.OnFinishCallback += action;
        }

        protected override void Init()
        {
            base.Init();
            StageQueue = new List<ActionStage>();
            IsRunning = false;
        }

        /// <summary>
        /// Appends a detached TrackQuestCompletedNode for the quest to the last stage; with an
        /// empty queue nothing is added.
        /// </summary>
        public void AddQuestFinishFinalActions(Quest parent)
        {
            var trackQuestCompletedNode = ScriptableObject.CreateInstance<TrackQuestCompletedNode>();
            trackQuestCompletedNode.quest = parent;
            trackQuestCompletedNode.DoNotWaitForFinish = true;
            AddNodeAtFinish(trackQuestCompletedNode);
        }

        /// <summary>
        /// Does nothing when the queue is empty; otherwise the node goes after the final stage's
        /// own actions, so it is reached last within that stage.
        /// </summary>
        public void AddNodeAtFinish(ActionNode node)
        {
            if (StageQueue.Count == 0)
            {
                return;
            }

            var finalStage = StageQueue[StageQueue.Count - 1];
            node.ParentStage = finalStage;
            finalStage.ActionQueue.Add(node);
        }

        /// <summary>
        /// Loads the QuestObject named by path from the ActionsScriptableObjects bundle and reads
        /// its stages. Returns false on an empty path, on a missing asset, or on an exception while
        /// reading, which is logged. ParentAction is set before the lookup, so it changes even when
        /// loading fails.
        /// </summary>
        public bool ReadFromScriptableObject(string path, Quest parent, bool clear = true)
        {
            if (path == string.Empty)
                return false;

            ParentAction = path;
            
            var folder = SceneLoader.Instance.MainSceneSettings.actionsFolder;
            var asset = AssetBundlesLoader.Instance.GetActionAsset("ActionsScriptableObjects", path, "settings") as QuestObject;
            if (!asset)
            {
                Debug.LogErrorFormat("Asset not found {0}", path);
                return false;
            }
            try
            {
                string cutSceneName = asset.cutSceneName;
                if (clear)
                {
                    StageQueue.Clear();
                }
                asset.GetActionStages(ref StageQueue);
                // Runs over the whole queue, so with clear false any stages already queued are
                // also reassigned to this quest and owner.
                for (int i = 0; i < StageQueue.Count; i++)
                {
                    StageQueue[i].ParentQuest = parent;
                    StageQueue[i].ActionOwner = this;
                }
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
            return false;
        }

        /// <summary>
        /// Same as the path overload, but the bundle and asset names are given separately; it has
        /// no try block, so exceptions from GetActionStages reach the caller.
        /// </summary>
        public bool ReadFromScriptableObject(string path, string scriptableObectName, Quests.Quest parent, bool clear = true)
        {
            if (path == string.Empty)
                return false;

            QuestObject asset = AssetBundlesLoader.Instance.GetActionAsset(path, scriptableObectName, "settings") as QuestObject;
            ParentAction = scriptableObectName;

            if (!asset)
            {
                Debug.LogErrorFormat("Asset not found {0}", scriptableObectName);
                return false;
            }
            if (clear)
            {
                StageQueue.Clear();
            }
            asset.GetActionStages(ref StageQueue);
            for (int i = 0; i < StageQueue.Count; i++)
            {
                StageQueue[i].ParentQuest = parent;
                StageQueue[i].ActionOwner = this;
            }
            return true;
        }

        /// <summary>
        /// Loads the asset's stages and starts the queue only if loading succeeded; if the manager
        /// is already running, DoStart leaves the current stage alone.
        /// </summary>
        public bool PlayQuestObject(QuestObject asset, Quest parent, bool clear = true)
        {
            var isActionStart = ReadFromScriptableObject(asset, parent, clear);
            if (isActionStart)
            {
                DoStart();
            }

            return isActionStart;
        }
        
        /// <summary>
        /// Variant for an asset already in hand; a null asset throws inside the try, is logged, and
        /// the method returns false.
        /// </summary>
        public bool ReadFromScriptableObject(QuestObject asset, Quest parent, bool clear = true)
        {
            try
            {
                ParentAction = asset.name;
                string cutSceneName = asset.cutSceneName;
                if (clear)
                {
                    StageQueue.Clear();
                }
                asset.GetActionStages(ref StageQueue);
                for (int i = 0; i < StageQueue.Count; i++)
                {
                    StageQueue[i].ParentQuest = parent;
                    StageQueue[i].ActionOwner = this;
                }

                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
            return false;
        }


        /// <summary>
        /// Returns true without doing anything while already running. Otherwise it starts the head
        /// stage, raises OnQueueStarted and marks the manager running. On an empty queue it calls
        /// Stop, which fires the finish events, and returns false.
        /// </summary>
        public bool DoStart()
        {
            if (IsRunning)
            {
                return true;
            }
            if (StageQueue.Count > 0)
            {
                StageQueue[0].Start();
                if (!IsRunning)
                {
                    EventHelper.SafeCall(OnQueueStarted);
                }

                IsRunning = true;
                return true;
            }
            else
            {
                Stop();
                return false;
            }
        }

        /// <summary>
        /// Passes null, which no action's type equals, so every action in the head stage is
        /// force-finished; the stage keeps running, and its Update then drops the completed
        /// actions.
        /// </summary>
        public void DoForceComplete()
        {
            FinishActionYetNotFoundType(null);
        }

        /// <summary>
        /// Hard stop: finishes the running head stage's active nodes and empties the queue, then
        /// raises OnQueueFinished and every registered OnFinishCallback once before clearing them.
        /// </summary>
        public bool Stop()
        {
            if (StageQueue.Count > 0 && StageQueue[0].IsRunning) StageQueue[0].Stop();
            StageQueue.Clear();
            IsRunning = false;
            EventHelper.SafeCall(OnQueueFinished);
            EventHelper.SafeCall(OnFinishCallback);
            OnFinishCallback = null;
            return true;
        }

        /// <summary>
        /// Unlike Stop, this leaves the head stage's nodes as they are and raises no events;
        /// registered finish callbacks are discarded without being run.
        /// </summary>
        public bool SoftStop()
        {
            StageQueue.Clear();
            IsRunning = false;

            OnFinishCallback = null;//очищаем без дёрганья collectablesLock иначе как в прошлый раз, активатся UI вопросов и прочего
            return true;
        }

        /// <summary>
        /// Force-finishes the head stage and stops it if it is still running, which for quest
        /// stages re-enables characters, then removes it. On an empty queue it stops the manager;
        /// otherwise it clears IsRunning so that DoStart starts the new head.
        /// </summary>
        public void NextStage()
        {
            if (StageQueue.Count > 0)
            {
                StageQueue[0].ForceFinish();
                if (StageQueue[0].IsRunning) StageQueue[0].Stop();
                StageQueue.RemoveAt(0);
            }
            if (StageQueue.Count == 0)
            {
                Stop();
                return;
            }
            IsRunning = false;
            DoStart();
        }

        /// <summary>
        /// Force-finishes the head stage's actions in order until the first one whose exact runtime
        /// type equals actionType; that one and all later ones are left alone, and subclasses do
        /// not match. For example, with actions [A, B, HideTextNode, C] and typeof(HideTextNode),
        /// only A and B are force-finished. ForceFinish does not remove entries, so indexes stay
        /// stable during the loop.
        /// </summary>
        public void FinishActionYetNotFoundType(Type actionType)
        {
            if (StageQueue.Count == 0)
            {
                return;
            }
            if (StageQueue[0].ActionQueue.Count == 0)
            {
                return;
            }
            List<ActionNode> actionQueue = StageQueue[0].ActionQueue;

            for (int i = 0; i < actionQueue.Count; i++)
            {
                if (actionQueue[i].GetType() != actionType)
                {
                    actionQueue[i].ForceFinish();
                    continue;
                }
                return;
            }
        }

        /// <summary>
        /// Force-finishes the head-stage actions that come before its first HideTextNode.
        /// </summary>
        public void SkipDialogActions()
        {
            FinishActionYetNotFoundType(typeof(HideTextNode));
        }

        /// <summary>
        /// Only Update reads this flag; while it is set, no stage or node is ticked.
        /// </summary>
        public void Pause(bool value)
        {
            _isPaused = value;
        }

        public void SceneChanging(bool value)
        {
            IsSceneChanging = value;
        }

        /// <summary>
        /// Ticks every running stage, not just the head. The first stage found finished is removed
        /// and the loop stops, so at most one stage is dropped per frame. IsRunning is then cleared
        /// so that DoStart starts whatever is now at index 0. A stage becomes finished through
        /// ActionStage.Stop, which its own Update calls once its action list is empty.
        /// </summary>
        public void Update()
        {
            if (!IsRunning)
            {
                return;
            }
            if (_isPaused)
            {
                return;
            }

            if (StageQueue.Count == 0)
            {

                Stop();
                return;
            }

            bool stageFinished = false;

            for (int i = 0; i<StageQueue.Count; i++)
            {
                if (StageQueue[i].IsRunning)
                {
                    StageQueue[i].Update();
                }
                if (StageQueue[i].IsFinished)
                {
                    StageQueue.RemoveAt(i);
                    IsRunning = false;
                    stageFinished = true;
                    break;
                }
            }

            if (stageFinished)
            {
                DoStart();
            }
        }

        /// <summary>
        /// Never renames: characterName is left unchanged and false is returned, so callers keep
        /// the name they passed.
        /// </summary>
        public bool TryRenameCharacterName(ref string characterName)
        {
            return false;
        }
    }

    /// <summary>
    /// Ordered list of action nodes plus gating conditions and weights; Owner decides whether
    /// starting and stopping the stage disables and re-enables the game's characters.
    /// </summary>
    public class ActionStage
    {
        public enum StageType
        {
            Quest = 0,
            Character = 1,
            Final
        }

        public List<ActionNode> ActionQueue;
        public List<ConditionNode> Conditions;

        public Quest ParentQuest;
        public IActionOwner ActionOwner;

        public bool IsRunning;
        public bool IsFinished;
        public string Name;
        public string xmlName;

        public StageType Owner;
        /// <summary>
        /// BaseWeight is the configured weight, which UpdateConditions caps at 10; Weight is the
        /// value derived from it and from the conditions.
        /// </summary>
        public int BaseWeight;
        public int Weight;

        public ActionStage()
        {
            ActionQueue = new List<ActionNode>();
            Conditions = new List<ConditionNode>();

            IsRunning = false;
            IsFinished = false;
        }

        /// <summary>
        /// Calls Reset first, which sets this stage's own nodes back to Waiting. With clone false,
        /// the new stage shares the same node objects and repoints their ParentStage at itself;
        /// with clone true, it gets clones. Conditions, weights and xmlName are not copied here.
        /// </summary>
        public ActionStage Duplicate(bool clone = false)
        {
            Reset();

            var newStage = new ActionStage();
            for (int i = 0; i < ActionQueue.Count; i++)
            {
                var node = (ActionNode)(clone ? ActionQueue[i].Clone() : ActionQueue[i]);
                node.ParentStage = newStage;
                newStage.ActionQueue.Add(node);
            }

            newStage.ParentQuest = ParentQuest;

            newStage.IsRunning = IsRunning;
            newStage.IsFinished = IsFinished;
            newStage.Name = Name;

            newStage.Owner = Owner;
            newStage.ActionOwner = ActionOwner;

            return newStage;
        }

        /// <summary>
        /// Duplicate plus the conditions, shared or cloned the same way as the actions, and both
        /// weight values.
        /// </summary>
        public ActionStage DuplicateWithConditions(bool clone = false)
        {
            var newStage = Duplicate(clone);
            for (int i = 0; i < Conditions.Count; ++i)
            {
                ConditionNode node = (ConditionNode)(clone ? Conditions[i].Clone() : Conditions[i]);
                node.ParentStage = newStage;
                newStage.Conditions.Add(node);
            }

            newStage.BaseWeight = BaseWeight;
            newStage.Weight = Weight;

            return newStage;
        }

        public void Reset()
        {
            for (int i = 0; i < ActionQueue.Count; i++)
            {
                ActionQueue[i].CurrentState = ActionNode.State.Waiting;
            }
        }

        /// <summary>
        /// Starts only when there is at least one action, and otherwise returns false with the
        /// flags unchanged; nodes are started later by Update, not here.
        /// </summary>
        public bool Start()
        {
            if (ActionQueue.Count > 0)
            {
                IsRunning = true;
                IsFinished = false;

                if (Owner == StageType.Quest)
                {
                    GameController.Instance.DisableCharacters();
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Finishes nodes that are Running or RunningDetached, drops Waiting nodes without ever
        /// starting them, and marks the stage finished so that ActionManager.Update removes it.
        /// </summary>
        public bool Stop()
        {
            if (ActionQueue.Count > 0)
            {
                for (int i = 0; i < ActionQueue.Count; i++)
                {
                    if (ActionQueue[i].CurrentState == ActionNode.State.Running
                        || ActionQueue[i].CurrentState == ActionNode.State.RunningDetached)
                    {
                        ActionQueue[i].Finish();
                    }
                }
            }
            ActionQueue.Clear();
            IsRunning = false;
            IsFinished = true;

            if (Owner == StageType.Quest)
            {
                GameController.Instance.EnableCharacters();
            }
            return true;
        }

        /// <summary>
        /// Running nodes get Finish and every other state, including RunningDetached, gets
        /// ForceFinish, then the list is emptied. IsRunning and IsFinished are not changed, so a
        /// running stage calls Stop on its next Update because its list is empty.
        /// </summary>
        public void ForceFinish()
        {
            if (ActionQueue.Count > 0)
            {
                for (int i = 0; i < ActionQueue.Count; i++)
                {
                    if (ActionQueue[i].CurrentState == ActionNode.State.Running)
                    {
                        ActionQueue[i].Finish();
                    }
                    else
                    {
                        ActionQueue[i].ForceFinish();
                    }
                }
            }
            ActionQueue.Clear();
        }

        /// <summary>
        /// Returns false without touching Weight when BaseWeight is below 1. Otherwise BaseWeight
        /// is capped at 10 and copied to Weight, and each condition is updated and checked in
        /// order; the first false one sets Weight to 0 and ends the check. Example: BaseWeight 15
        /// with all conditions true gives BaseWeight 10, Weight 10 and true.
        /// </summary>
        public bool UpdateConditions()
        {
            if (BaseWeight < 1)
            {
                return false;
            }
            if (BaseWeight > 10)
            {
                BaseWeight = 10;
            }
            Weight = BaseWeight;
            for (int i = 0; i < Conditions.Count; ++i)
            {
                ConditionNode node = Conditions[i];
                node.Update();
                if (!node.GetState())
                {
                    Weight = 0;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Two passes per frame. The first ticks every Running or RunningDetached node and sets
        /// detachedRun if any node is still plain Running afterwards. The second removes the first
        /// Completed node and ends the pass; it starts Waiting nodes only while no blocking node
        /// runs, and stops after starting one that must be waited for. Example: with [A detached,
        /// B, C], A and B start in the first frame, and C starts only on a pass after the one that
        /// removes B.
        /// </summary>
        public void Update()
        {
            if (!IsRunning)
            {
                return;
            }

            bool detachedRun = false;
            if (ActionQueue.Count == 0)
            {
                Stop();
                return;
            }
            for (int i = 0; i < ActionQueue.Count; i++)
            {
                if (ActionQueue[i].isRunning())
                {
                    ActionQueue[i].Update();

                    if (ActionQueue[i].CurrentState == ActionNode.State.Running) // 'hack' to prevent going to next action while current of not yet finished
                    {
                        detachedRun = true; //possible only if no other any RunningDetached nodes exist in queue
                    }
                }
            }
            for (var i = 0; i < ActionQueue.Count; i++)
            {
                if (ActionQueue[i].CurrentState == ActionNode.State.Completed)
                {
                    ActionQueue.RemoveAt(i);
                    break;
                }
                if ((ActionQueue[i].CurrentState == ActionNode.State.Waiting) && !detachedRun)
                {
                    ActionQueue[i].Start();
                    if (ActionQueue.Count > 0 && !ActionQueue[i].DoNotWaitForFinish)
                        break;
                }
            }
        }

    }
}
