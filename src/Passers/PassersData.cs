/*
 * Describes one kind of passer for the spawner. It holds which character to create and how likely
 * this kind is to be drawn (Weight). It also holds the conditions that gate it, weighted idle
 * actions, and weighted spawn points named in the character's pathfinder.
 */
using Assets.Scripts.Cutscene;
using System;
using System.Collections.Generic;
using System.Linq;
using CharacterSystem;
using UnityEngine;

namespace Passers
{
    [CreateAssetMenu(menuName = "Passers/PasserData")]
    public class PassersData : ScriptableObject, IWeightObject
    {

        [Serializable]
        public struct IdleActionData : IWeightObject
        {
            public string name;
            public float weight;
            public float Weight { get { return weight; } }
        }

        [Serializable]
        public struct SpawnData : IWeightObject
        {
            public string name;
            public float weight;
            public float Weight { get { return weight; } }
        }

        [Serializable]
        public class LogicWeightedCollection : WeightedCollection<IdleActionData>
        {

        }

        [Serializable]
        public class SpawnWeightedCollection : WeightedCollection<SpawnData>
        {

        }

        public string characterName;

        [HideInInspector]
        public List<ConditionNode> conditions = new List<ConditionNode>();

        public List<ConditionNode> Conditions { get { return conditions; } }

        public float weight = 1f;
        public float Weight { get { return weight; } }

        public LogicWeightedCollection logicCollection = new LogicWeightedCollection();

        public SpawnWeightedCollection spawnCollection = new SpawnWeightedCollection();

        public bool IsAvailable()
        {
            if (Conditions.Count == 0)
            {
                return true;
            }

            // Every condition is updated before any state is read; All then stops at the first
            // false state.
            Conditions.ForEach(x => x.Update());

            return Conditions.All(x => x.GetState());
        }

        public bool CanGetRandomAction()
        {
            // True when there is at least one idle action for GetRandomAction to draw.
            return logicCollection.Collection.Count != 0;
        }

        public IdleActionData GetRandomAction()
        {
            return logicCollection.GetRandomWeightedItem();
        }

        public SpawnData GetRandomSpawnPosition()
        {
            return spawnCollection.GetRandomWeightedItem();
        }

        public virtual bool TrySpawnCharacter(out BaseCharacter character)
        {
            // The character is created at the origin and then moved to a named point. The point is
            // picked by spawn weight and resolved through the character's own pathfinder.
            GameController.Instance.CreateCharacterInScene(characterName, Vector3.zero, Vector3.zero, out character, true);
            if (character != null)
            {
                character.SetPosition(character.MovementController.pathfinder.GetNamedPointPosition(GetRandomSpawnPosition().name));
                return true;
            }
            // A null character after creation means failure, and nothing is moved.
            return false;
        }
    }

}
