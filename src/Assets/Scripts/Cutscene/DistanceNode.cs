/*
 * Distance condition measured along a pathfinding route. GetDistance resolves the start character,
 * then either a target character or a named point from the start character's pathfinder, finds a
 * path and sums the gaps between waypoints. The result is cached in _calculatedDistance for
 * DebugDistance.
 */
using CharacterSystem;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Assets.Scripts.Cutscene
{
    [NodeGroup("Character")]
    public class DistanceNode : ConditionNode
    {
        public string CharacterNameFrom;
        public string CharacterNameTo;
        public bool ToNamedPoint;
        public float Distance;
        public bool IsMore;

        private float _calculatedDistance;

        /// <summary>
        /// Path buffer reused across calls; it is passed by ref to TryFindPath every time.
        /// </summary>
        private System.Collections.Generic.List<IWaypoint> _path =
            new System.Collections.Generic.List<IWaypoint>();

        public override void Update()
        {
            _calculatedDistance = GetDistance();
            // The > comparison binds before ==, so the state is true when "farther than Distance"
            // equals IsMore. A missing character's -1 therefore reads as near, and an unreachable
            // target's float.MaxValue reads as far.
            _state = _calculatedDistance > Distance == IsMore;
        }

        public float GetDistance()
        {
            BaseCharacter charFrom = GameController
                .Instance
                .GetCharacterByName(CharacterNameFrom, true);
            if (charFrom == null)
                return -1.0f;

            Vector3 toPosition;
            if (!ToNamedPoint)
            {
                BaseCharacter charTo = GameController
                .Instance
                .GetCharacterByName(CharacterNameTo, true);
                if (charTo == null)
                    return -1.0f;
                toPosition = charTo.GetPosition();
            }
            else
            {
                toPosition = charFrom.MovementController
                    .pathfinder
                    .GetNamedPointPosition(CharacterNameTo);
            }
            
            bool pf = charFrom.MovementController.pathfinder.TryFindPath(
                charFrom.GetPosition(), toPosition, ref _path, true);

            if (!pf)
                return float.MaxValue;

            _calculatedDistance = 0;
            
            // Example: waypoints at x 0, 3 and 7 give 3 + 4 = 7; fewer than two waypoints give 0.
            for (int i = 0; i < _path.Count-1; i++)
            {
                
                _calculatedDistance += Vector3.Distance(_path[i].position, _path[i+1].position);
            }
            return _calculatedDistance;
        }


        [ContextMenu("DebugDistance")]
        public void DebugDistance()
        {
            Update();
            Debug.LogFormat("State:{0}; Distance:{1}",_state,_calculatedDistance);
        }

    }
}
