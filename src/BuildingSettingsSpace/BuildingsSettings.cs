/*
 * Describes buildings as serializable data for an asset created from the editor menu. Each
 * building has a name and a list of steps, and each step carries a back-office id, a step kind, a
 * shop status and customization values of price, rating and sprite name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BuildingSettingsSpace
{
    [Serializable]
    public class BuildingData
    {
        [Serializable]
        public class StepData
        {
            public enum StepType
            {
                @default,
                progress,
                final
            }

            public string name;
            public int backofficeId;
            /// <summary>
            /// A step is default unless it is set to progress or final in the asset.
            /// </summary>
            public StepType stepType = StepType.@default;
            public Shop.Status status;
            public CustomizationData customizationData = new CustomizationData();

            [Serializable]
            public class CustomizationData
            {
                public int price = 0;
                public int rating = 0;
                public string sprite;
            }
        }

        public string name;
        public List<StepData> steps = new List<StepData>();
        public bool forceSave = false;
    }

    [CreateAssetMenu(fileName = "BuildingsSettings", menuName = "Settings/Buildings Settings")]
    public class BuildingsSettings : ScriptableObject
    {
        public List<BuildingData> building = new List<BuildingData>();
    }
}
