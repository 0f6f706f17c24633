/*
 * Base for tools shown as one button: Init clones the UIClickTool view and the art under the given
 * parent and wires the button to OnSelect.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Match3Engine.NewCreator
{
    public abstract class ClickTool : CreatorTool<UIClickTool>
    {
        public RectTransform art;

        public override void Init(RectTransform parrent)
        {
            var instance = tool.InstantiateClone(tool, parrent);

            // A failing art clone is only logged, so the button still gets wired below.
            try
            {
                art.InstantiateClone(art, instance.transform as RectTransform);
            }
            catch (Exception e)
            {
                Debug.LogException(e, this);
            }

            instance.button.onClick.AddListener(OnSelect);
        }

        public abstract void OnSelect();
    }
}
