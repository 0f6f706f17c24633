/*
 * ScriptableObject asset that holds an ordered list of FUE actions; FUEController plays them in
 * list order, one at a time.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

namespace Match3Engine.FUE
{
    [CreateAssetMenu(menuName = "FUE/Create mechanic")]
    public class FUEMechanic : ScriptableObject
    {
        [HideInInspector]
        public List<FUEAction> actions = new List<FUEAction>();
    }
}
