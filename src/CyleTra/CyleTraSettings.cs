/*
 * Asset holding the save-and-send interval in seconds and the tracker events looked up by type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyleTra
{
    [CreateAssetMenu(menuName = "Settings/TrackerSettings")]
    public class CyleTraSettings : ScriptableObject
    {
       public float UpdateTime=15f;

        public List<TrackerEvent> events = new List<TrackerEvent>();
    }
}
