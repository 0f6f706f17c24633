/*
 * Asset that is both a ScriptableObject and an XmlSerializer root for idle stages. Each
 * ActionIdleNode fills a fresh ActionStage through SetActions, either for every node in order or
 * for one node chosen by name.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Assets.Scripts.Cutscene;

namespace Assets.Scripts.Cutscene
{
    [XmlRoot("idle")]
    [UnityEngine.CreateAssetMenu(menuName = "IdleObject")]
    public class IdleObject : UnityEngine.ScriptableObject, IStagesContainer
    {
        [XmlAttribute("name")]
        public string cutSceneName = "idle1";

        /// <summary>
        /// Both properties are re-declared with XmlIgnore so that XmlSerializer does not emit the
        /// inherited name and hideFlags.
        /// </summary>
        [XmlIgnore]
        public new string name { get { return base.name; } set { base.name = value; } }

        [XmlIgnore]
        public new UnityEngine.HideFlags hideFlags { get { return base.hideFlags; } set { base.hideFlags = value; } }

        [XmlElement("")]
        public List<ActionIdleNode> stage = new List<ActionIdleNode>();

        /// <summary>
        /// Appends to the caller's list without clearing it, adding one stage per node in list
        /// order.
        /// </summary>
        public void GetActionStages(ref List<ActionStage> stages)
        {
            for (int i = 0; i < stage.Count; i++)
            {
                ActionStage newStage = new ActionStage();
                stage[i].SetActions(newStage);
                stages.Add(newStage);
            }
        }

        /// <summary>
        /// stageName must name an existing node; the first match is used, and a new ActionStage is
        /// built on every call.
        /// </summary>
        public ActionStage GetStageByName(string stageName)
        {
            var actionIdle = stage.Find(s => s.stageName == stageName);
            ActionStage actionStage = new ActionStage();
            actionIdle.SetActions(actionStage);

            return actionStage;
        }
    }
}
