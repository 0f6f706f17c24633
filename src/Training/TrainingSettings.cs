using System.Collections.Generic;
using UnityEngine;

namespace Training
{
    [CreateAssetMenu(menuName = "Training/Settings")]
    public class TrainingSettings : ScriptableObject
    {
        public bool isOn;
        public string trainingFUEName = "open_training";
        public string questIDToUnlockTraining;

        /// <summary>
        /// True if controller will display trainings in groups by animal type
        /// </summary>
        public bool useDifferentGroups = false;

        /// <summary>
        /// Keys should be unique across this list, since item views are keyed by them.
        /// </summary>
        [Expanded]
        public List<TrainingItem> trainings = new List<TrainingItem>();
    }
}
