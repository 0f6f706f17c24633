/*
 * Tool that applies its cell action to every cell of the level in one click. It then reloads the
 * field, refreshes the overlay and records a single action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(fileName = "FieldTool", menuName = "Match3Creator/Tools/FieldTool")]
    public class FieldTool : ClickTool
    {
        [Expanded]
        [SerializeField]
        private CellAction cellAction;

        /// <summary>
        /// Virtual so subclasses can run a different action over the whole field.
        /// </summary>
        protected virtual CellAction Action => cellAction;

        [ContextMenu(nameof(OnSelect))]
        public override void OnSelect()
        {
            var creator = MonoSingleton<UIMainController>.Instance.GetWindow<CreatorPopup>(CreatorPopup.NAME);
            var field = creator.targetData.levelData;
            // i runs over width and j over height; each pair is set as the action's target before
            // DoAction runs.
            for (int i = 0; i < field.width; i++)
            {
                for (int j = 0; j < field.height; j++)
                {
                    Action.SetTarget(creator.targetData, i, j);
                    Action.DoAction();
                }
            }

            creator.ReloadField();
            creator.UpdateOverlay();
            creator.RegisterAction();
        }
    }
}
