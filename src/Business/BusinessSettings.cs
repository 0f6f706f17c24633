using System.Collections.Generic;
using UnityEngine;

namespace Business
{
    /// <summary>
    /// The businesses of the map, from the "settings" bundle (BuildManager works on clones of
    /// them), and the quest whose completion opens businesses to the player.
    /// </summary>
    [CreateAssetMenu(menuName = "Business/BusinessSettings")]
    public class BusinessSettings : ScriptableObject
    {
        public List<BusinessItem> businessList = new List<BusinessItem>();
        public string questIDToUnlockBusiness;
    }
}
