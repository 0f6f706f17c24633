/*
 * Asset that lists the passer types with their draw weights. It also holds the range for how many
 * passers stay on screen and the range of delays between spawns.
 */
using Passers;
using System;
using UnityEngine;


namespace Passers
{
    [CreateAssetMenu(menuName = "Passers/PasserDataBase")]
    public class PassersDataBase : ScriptableObject
    {
        [Serializable]
        public class PassersDataWeightedCollection : WeightedCollection<PassersData>
        {

        }

        public MinMaxValue countOnScene;
        public MinMaxValue delay;

        public PassersDataWeightedCollection data = new PassersDataWeightedCollection();

        public PassersData GetRandomPasserData()
        {
            return data.GetRandomWeightedItem();
        }
    }
}
