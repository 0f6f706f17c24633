/*
 * Defines a grouping attribute for action nodes and a ScriptableObject cutscene that can also be
 * serialized to XML. The cutscene holds a list of stage nodes. Each stage node can turn itself
 * into a runtime ActionStage through SetActions, either for every enabled stage or for one stage
 * looked up by name. To play, the asset saves all storage and then hands itself to the
 * ActionManager singleton. AddToQueue defers that hand-off until the manager finishes whatever it
 * is already running.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using System;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Core;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Attribute that tags a node class with a group name, which is taken from the constructor
    /// argument.
    /// </summary>
    public class NodeGroupAttribute : Attribute
    {
        public NodeGroupAttribute (string name)
        {
            groupName = name;
        }

        /// <summary>
        /// Group names for the attribute. Several values are slash-separated paths sharing a prefix
        /// with another constant, such as "UI/Mail" and "UI".
        /// </summary>
        public class GroupConstants
        {
            public const string CHARACTER = "Character";
            public const string CUT_SCENE = "CutScene";
            public const string MOVE = "Move";
            public const string BUILDING = "Building";
            public const string FUE = "Fue";
            public const string CAMERA = "Camera";
            public const string OTHER = "Other";
            public const string EVENTS = "Events";
            public const string PAY_SEGMENTS = "PaySegments";
            public const string MATCH3 = "Match3";
            public const string QUESTS = "Quest";
            public const string MAIL = "UI/Mail";
            public const string SHOP = "Shop";
            public const string TRAINING = "Training";
            public const string ANALYTICS = "Analytics";
            public const string TOOLTIPS = "Tooltips";
            public const string JOURNAL = "Journal";
            public const string TOURNAMENTS = "Events/Tournaments";
            public const string NOTIFICATIONS = "UI/Notifications";
            public const string OLD = "Old";
            public const string LIVE_TUNE = "Analytics/LiveTune";
            public const string SHOW_REWARD = "ShowReward";
            public const string TEST = "Other/Test";
            public const string UI = "UI";
            public const string DORBERO_ID = "DorberoId";
        }
        
        public class BusinessGroupConstants
        {
            public const string TIMED = "Timed";
            public const string DAILY = "Daily";
        }
        
        public string groupName;
    }

    [CreateAssetMenu(menuName = "QuestObject")]
    [XmlRoot("cutscene")]
    public class QuestObject : ScriptableObject, IStagesContainer
    {
        /// <summary>
        /// Redeclared with XmlIgnore so the XML serializer leaves the base name out; get and set
        /// forward straight to the base object.
        /// </summary>
        [XmlIgnore]
        new public string name { get { return base.name; } set { base.name = value; } }

        /// <summary>
        /// Same treatment as name: hideFlags is kept out of the XML and forwards to the base value.
        /// </summary>
        [XmlIgnore]
        new public HideFlags hideFlags { get { return base.hideFlags; } set { base.hideFlags = value; } }

        [XmlAttribute("name")]
        public string cutSceneName = "cutscene1";

        /// <summary>
        /// XmlElement on the list writes the stages as a flat sequence of elements with no wrapping
        /// list element.
        /// </summary>
        [XmlElement("")]
        public List<ActionStageNode> stage = new List<ActionStageNode>();

        /// <summary>
        /// Appends one new ActionStage per enabled node, in list order, to the caller's list
        /// without clearing it. Disabled nodes are skipped, and Name is not set here, unlike
        /// GetStageByName.
        /// </summary>
        public void GetActionStages(ref List<ActionStage> stages)
        {
            for (int i = 0; i < stage.Count; i++)
            {
                if (!stage[i].enable)
                    continue;

                ActionStage newActionStage = new ActionStage();
                stage[i].SetActions(newActionStage);
                stages.Add(newActionStage);
            }
        }

        /// <summary>
        /// Uses only the first node whose stageName matches and ignores its enable flag. The name
        /// must exist: Find returns null otherwise, and the SetActions call on it then throws.
        /// </summary>
        public ActionStage GetStageByName(string stageName)
        {
            ActionStageNode stageNode = stage.Find((s) => { return s.stageName == stageName; });
            ActionStage newActionStage = new ActionStage();
            stageNode.SetActions(newActionStage);

            newActionStage.Name = stageNode.stageName;
            return newActionStage;
        }

        [ContextMenu("Show Cutscene", false, -1000)]
        public void ShowCutscene()
        {
			MonoSingleton<StorageController>.Instance.SaveAll();

			if (MonoSingleton<Assets.Scripts.Cutscene.ActionManager>.Instance.ReadFromScriptableObject(this, new Assets.Scripts.Quests.Quest()))
                MonoSingleton<Assets.Scripts.Cutscene.ActionManager>.Instance.DoStart();
        }

        /// <summary>
        /// While the manager is running, ShowCutscene is registered as a finish callback on the
        /// ActionManager type. Otherwise the cutscene shows at once, or nothing happens if
        /// showIfNotRunning is false.
        /// </summary>
        public void AddToQueue(bool showIfNotRunning = true)
        {
            if (MonoSingleton<Assets.Scripts.Cutscene.ActionManager>.Instance.IsRunning)
            {
                ActionManager.AddOnFinishCallback(ShowCutscene);
            }
            else
            {
                if (showIfNotRunning)
                    ShowCutscene();
            }
        }

		/// <summary>
		/// Visits every action of every stage, disabled stages included, in list order, and calls
		/// the delegate for each action of type T.
		/// </summary>
		public void ForEachAction<T>(Action<T> action)
			where T : ActionNode
		{
			foreach (var stageNode in stage)
				foreach (var actionNode in stageNode.action)
					if (actionNode is T)
						action(actionNode as T);
		}
    }
}
