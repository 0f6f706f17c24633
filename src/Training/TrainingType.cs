/*
 * Wraps an animal type for the type tabs and builds its localized name from the Journal table with
 * the key AnimalArea.<type>.Name.
 */
using UnityEngine;

namespace Training
{
    public class TrainingType
    {
        public AnimalType animalType;

        public string LocalizedAnimalTypeName
        {
            get
            { return Language.Get("AnimalArea." + this.animalType + ".Name", "Journal"); }
        }

        public string UnavailableAnimalTypeName
        {
            get
            { return Language.Get("AnimalArea.UnavailableName.Name", "Journal"); }
        }
    }
}
