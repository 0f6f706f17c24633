/*
 * Tab for one animal type with three states, locked, selected and default. Each state property
 * sets its own flag to the given value and the other two to the opposite, then applies its sprite
 * only when its own flag is true. A click reports the tab's animal type to the parent container,
 * which sets the states of all tabs.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Training
{
    public class UITrainingType : UIObject<TrainingType>
    {
        public UITraingTypeContainer parentContainer;
        
        public Image panelImage;
        public TMP_Text text;
        public Button button;

        public Sprite lockedSprite;
        public Sprite selectedSprite;
        public Sprite defaultSprite;

        private bool lockedState;
        private bool selectedState;
        private bool defaultState;

        /// <summary>
        /// Setting true shows the locked sprite and disables the button. Setting false marks the
        /// other two flags true but changes neither sprite nor button.
        /// </summary>
        public bool LockedState
        {
            get { return lockedState; }
            set
            {
                lockedState   = value;
                selectedState = !value;
                defaultState  = !value;
                SetLocked();
            }
        }

        /// <summary>
        /// The button's interactable state is left as it was, so a tab that was clickable stays
        /// clickable when selected.
        /// </summary>
        public bool SelectedState
        {
            get { return selectedState; }
            set
            {
                selectedState = value;
                lockedState   = !value;
                defaultState  = !value;
                SetSelected();
            }
        }



        public bool DefaultState
        {
            get { return defaultState; }
            set
            {
                defaultState  = value;
                lockedState   = !value;
                selectedState = !value;
                SetDefault();
            }
        }

        public void SetLocked()
        {
            if (lockedState)
            {
                panelImage.sprite = lockedSprite;
                button.interactable = false;
            }
        }

        public void SetDefault()
        {
            if (defaultState)
            {
                panelImage.sprite = defaultSprite;
                button.interactable = true;
            }
        }

        public void SetSelected()
        {
            if (selectedState)
            {
                panelImage.sprite = selectedSprite;
            }
        }

        public void OnChoise()
        {
            // parentContainer is assigned by UITraingTypeContainer.UpdateContainer.
            parentContainer.OnChoise(Origin.animalType, this);
        }

        protected override void OnOriginSet()
        {
            text.text = Origin.LocalizedAnimalTypeName;
        }
    }
}
