/*
 * Serializable set of four scene transforms: a spawn point, two control points and a target.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace PiggyBank
{
    [System.Serializable]
    public class FlyPath
    {
        public Transform spawnPostion;
        public Transform p1;
        public Transform p2;
        public Transform targetPosition;
    }
}
