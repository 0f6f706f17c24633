/*
 * Template for tools that edit an object through the inspect popup. Subclasses fill their target
 * in OnBeforeEdit and name it through Target and Fields. When the popup raises its end-of-edit
 * callback, the change is recorded and the popup closes.
 */
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.NewCreator
{
    public abstract class DataInputTool : ClickTool
    {
        protected CreatorPopup creator;
        private bool skip;

        public override void OnSelect()
        {
            creator = MonoSingleton<UIMainController>.Instance.GetWindow<CreatorPopup>(CreatorPopup.NAME);
            skip = creator.inspectPopup.SkipDefault;
            if (Fields() != null)
            {
                creator.inspectPopup.SkipDefault = false;
            }

            // Runs before Init so the popup shows the freshly filled values.
            OnBeforeEdit();
            creator.inspectPopup.Init(Target(), Fields());
            creator.inspectPopup.Open();
            // StartEdit marks the popup active, which is what later lets EndEdit raise onEndEdit.
            creator.inspectPopup.StartEdit();
            creator.inspectPopup.onEndEdit += OnEndEdit;
        }

        protected virtual void OnEndEdit()
        {
            creator.RegisterAction();
            creator.inspectPopup.SkipDefault = skip;
            // Must come before Close: Close calls EndEdit again while active is still true, so a
            // handler still attached would run a second time.
            creator.inspectPopup.onEndEdit -= OnEndEdit;
            creator.inspectPopup.Clear();
            creator.inspectPopup.Close();
        }

        protected abstract void OnBeforeEdit();

        protected abstract object Target();

        protected abstract string[] Fields();
    }
}
