/*
 * Stores a user-entered string under inputStringKey, with a localized default name as fallback.
 * With showWindow set, Start opens the input popup showing a localized prompt, the character limit
 * and the default as its initial text. The entered value is stored on confirm, and Update finishes
 * the node once the popup is completely closed. Without the window, Start goes straight to
 * ForceFinish, which stores the default.
 */
using System;
using Assets.Scripts.Cutscene;
using Assets.Scripts.UI;

namespace Assets.Scripts.Cutscene
{
    [NodeGroup("UI")]
    [Serializable]
    public class SetUserStringNode : ActionNode
    {
        public bool showWindow = true;
        public string inputStringKey;
        public string localizationTextKey;
        public int characterLimit;
        private string defaultValue;
        UIUserInputWindow _userInputWindow;

        const string DEFAULT_NAME = "UserInput.DefaultName";

        public SetUserStringNode() : base()
        {
        }

        public override void Start()
        {
            base.Start();

            // Read on each Start, so the default follows the current language.
            defaultValue = Language.Get(DEFAULT_NAME, "Dialogues");

            if (showWindow)
            {
                _userInputWindow = UIMainController.Instance.GetWindow<UIUserInputWindow>("UserInput");
                string text = Language.Get(localizationTextKey, "Dialogues");
                UserInputPopupParameters parameters = new UserInputPopupParameters()
                {
                    Text = text,
                    CharacterLimit = characterLimit,
                    InitialValue = defaultValue
                };
                _userInputWindow.OpenPopup(OnTextEnter, parameters);
            }
            else
            {
                ForceFinish();
            }
        }

        public override void ForceFinish()
        {
            // ForceFinish always writes the default, including over a value already entered
            // through the popup.
            SetDefaultValue();
            base.ForceFinish();
        }

        public override void Update()
        {
            // Stays null when showWindow is off, so Update then never finishes the node itself.
            if (_userInputWindow != null)
            {
                if (_userInputWindow.IsWindowCompletelyClosed())
                {
                    Finish();
                }
            }
        }

        private void OnTextEnter(PopupCallbackParameters obj)
        {
            string value = obj.CustomData as string;
            // An empty or null entry, or CustomData that is not a string, stores the default
            // instead.
            GameController.Instance.SetUserInput(inputStringKey, string.IsNullOrEmpty(value) ? defaultValue : value);
        }

        private void SetDefaultValue()
        {
            GameController.Instance.SetUserInput(inputStringKey, defaultValue);
        }
    }
}
