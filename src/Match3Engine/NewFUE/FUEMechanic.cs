/*
 * Asset holding an ordered list of FUEAction nodes, hidden from the default inspector.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Match3Engine.NewFUE
{
    [CreateAssetMenu(menuName = "FUE/Create mechanic")]
    public class FUEMechanic: ScriptableObject
    {
        [HideInInspector]
        public List<FUEAction> actions = new List<FUEAction>();
    }

}
