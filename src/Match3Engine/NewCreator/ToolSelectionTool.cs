/*
 * Tool group. Init clones the selection view and puts the art in its art container. It then
 * initialises every child tool into the tools container and wires each button there to the view's
 * onAnySelect.
 */
using Match3Engine.NewCreator;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(menuName = "Match3Creator/Tools/ToolSelectionTool")]
    public class ToolSelectionTool : CreatorTool<UIToolSelectionTool>
    {
        public RectTransform art;
        [Expanded(true)]
        public CreatorTool[] tools;

        public override void Init(RectTransform parrent)
        {
            var instance = tool.InstantiateClone(tool, parrent);

            art.InstantiateClone(art, instance.artContainer);

            // Child tools are created first so the loop below finds their buttons.
            InitTools(instance.toolsContainer);

            // Only direct children are checked; those without a Button are skipped.
            for (int i = 0, n = instance.toolsContainer.childCount; i < n; i++)
            {
                var child = instance.toolsContainer.GetChild(i);
                var button = child.GetComponent<Button>();
                if (button)
                    button.onClick.AddListener(instance.onAnySelect.Invoke);
            }
        }

        public void InitTools(RectTransform toolsContainer)
        {
            for (int i = 0; i < tools.Length; i++)
            {
                tools[i].Init(toolsContainer);
            }
        }
    }
}
