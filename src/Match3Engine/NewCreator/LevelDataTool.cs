/*
 * Tool that opens the level data in the inspect popup, limited to the chosen field names. When
 * editing ends, it records the change, closes the popup and restores the earlier default-skipping
 * setting.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(fileName = "SettingsTool", menuName = "Match3Creator/Tools/LevelDataTool")]
    public class LevelDataTool : ClickTool
    {
        [FieldName(typeof(Match3Level.FieldData))]
        public string[] fieldNames;
        private bool skip;

        public override void OnSelect()
        {
            var creator = MonoSingleton<UIMainController>.Instance.GetWindow<CreatorPopup>(CreatorPopup.NAME);
            // Kept here and put back in OnEndEdit.
            skip = creator.inspectPopup.SkipDefault;
            creator.inspectPopup.SkipDefault = false;
            creator.inspectPopup.Init(creator.targetData.levelData, fieldNames);
            creator.inspectPopup.Open();
            creator.inspectPopup.StartEdit();
            creator.inspectPopup.onEndEdit += OnEndEdit;
        }

        public virtual void OnEndEdit()
        {
            var creator = MonoSingleton<UIMainController>.Instance.GetWindow<CreatorPopup>(CreatorPopup.NAME);
            creator.inspectPopup.SkipDefault = skip;
            // Detached before Close, because Close runs EndEdit again while the popup is still
            // active and would otherwise call this handler twice.
            creator.inspectPopup.onEndEdit -= OnEndEdit;
            creator.RegisterAction();
            creator.inspectPopup.Clear();
            creator.inspectPopup.Close();
        }
    }
}
