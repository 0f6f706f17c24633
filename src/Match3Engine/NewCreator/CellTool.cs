/*
 * Base cell tool asset: it carries a tooltip and main and alternate actions, and on selection
 * registers itself with the creator window as the current cell tool.
 */
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(menuName = "Match3Creator/Tools/CellTool")]
    public class CellTool : ClickTool
    {
        [ResizableText]
        public string tooltip;

        [Expanded]
        [SerializeField]
        protected BaseAction mainAction;
        [Expanded]
        [SerializeField]
        protected BaseAction altAction;

        /// <summary>
        /// Virtual so subclasses can supply actions other than the serialized ones.
        /// </summary>
        public virtual BaseAction MainAction => mainAction;
        public virtual BaseAction AltAction => altAction;

        public override void OnSelect()
        {
            var creator = MonoSingleton<UIMainController>.Instance.GetWindow<CreatorPopup>(CreatorPopup.NAME);
            creator.SetCellTool(this);
        }

        /// <summary>
        /// Empty hook; subclasses undo here what their OnSelect set up.
        /// </summary>
        public virtual void OnDeselect()
        {

        }
    }
}
