/*
 * Cell tool that shows the input action's cell data and fields in the inspect popup while
 * selected, with default-value skipping off for that time.
 */
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(menuName = "Match3Creator/Tools/CellInputTool")]
    public class CellInputTool : CellTool
    {
        public CellFieldsInputAction inputAction;
        private bool skipDefault;

        public override void OnSelect()
        {
            base.OnSelect();
            var creator = MonoSingleton<UIMainController>.Instance.GetWindow<CreatorPopup>(CreatorPopup.NAME);
            // The earlier setting is kept so OnDeselect can restore it.
            skipDefault = creator.inspectPopup.SkipDefault;
            creator.inspectPopup.SkipDefault = false;
            // Only Open is called, not StartEdit, so no edit is marked active by this tool.
            creator.inspectPopup.Init(inputAction.cellData, inputAction.GetFields());
            creator.inspectPopup.Open();
        }

        public override void OnDeselect()
        {
            base.OnDeselect();
            var creator = MonoSingleton<UIMainController>.Instance.GetWindow<CreatorPopup>(CreatorPopup.NAME);
            creator.inspectPopup.Close();
            creator.inspectPopup.SkipDefault = skipDefault;
        }
    }
}
