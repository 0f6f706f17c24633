/*
 * Holds an editable asset with a list of business nodes and related key and name strings, and
 * copies each node's building into a caller's list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Business
{
    [CreateAssetMenu(menuName = "BusinessPackSettings")]
    public class BusinessPackSettings : ScriptableObject
    {
        public List<BusinessNode> businessList = new List<BusinessNode>();
        public string upgradeFUEKey = "upgrade_business";
        public string businessName = "Business";

        public string buildingFUEName = "HotDogBus";

        /// <summary>
        /// Appends without clearing the list, so calling it twice adds each building twice; the
        /// list must not be null.
        /// </summary>
        public void SetBusinessItems(List<BusinessItem> list)
        {
            foreach (var node in businessList)
            {
                list.Add(node.GetBuilding());
            }
        }

    }
}
