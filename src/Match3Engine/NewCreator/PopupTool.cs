/*
 * Tool that only clones its MonoBehaviour template under the parent, with no button wired to a
 * selection.
 */
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(menuName = "Match3Creator/Tools/PopupTool")]
    public class PopupTool : CreatorTool<MonoBehaviour>
    {
        public override void Init(RectTransform parrent)
        {
            tool.InstantiateClone(tool, parrent);
        }
    }
}
