/*
 * Cell tool that keeps the inspect popup open while selected and, after each finished edit,
 * records an action and refreshes the overlay.
 */
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(menuName = "Match3Creator/Tools/CellInspectTool")]
    public class CellInspectTool : CellTool
    {
        public override void OnSelect()
        {
            base.OnSelect();
            var popup = InspectPopup.GetInstance();
            popup.Open();
            popup.onEndEdit += OnEndEdit;
        }

        public override void OnDeselect()
        {
            base.OnDeselect();
            var popup = InspectPopup.GetInstance();
            // Close runs before unsubscribing, so an edit still active at deselect ends through
            // OnEndEdit and is recorded.
            popup.Close();
            popup.onEndEdit -= OnEndEdit;
        }

        public void OnEndEdit()
        {
            var creator = MonoSingleton<UIMainController>.Instance.GetWindow<CreatorPopup>(CreatorPopup.NAME);
            creator.RegisterAction();
            creator.UpdateOverlay();
        }
    }
}
