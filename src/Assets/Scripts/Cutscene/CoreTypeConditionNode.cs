/*
 * Match3 condition: Update checks that the loaded level's type and key both equal the configured
 * ones, then compares that result with equals; with equals false, any difference passes.
 */
using System;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    [NodeGroup("Match3")]
    public class CoreTypeConditionNode : ConditionNode
    {
        [SerializeField]
        private Match3Engine.Match3Type match3Type;

        [SerializeField]
        private bool equals;

        [SerializeField]
        public string match3Key = string.Empty;

        public override void Update()
        {
            _state = (Match3Engine.LevelLoadController.Match3Type == match3Type &&
                     Match3Engine.LevelLoadController.LevelKey == match3Key) == equals;
        }
    }
}
