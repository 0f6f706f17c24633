/*
 * Drives a character along a waypoint path. FindPath queues a request with the pathfinder, passing
 * Path and, by ref, OnFindPath. SetList is subscribed to OnFindPath while the component is
 * enabled; it handles the success flag by offsetting and smoothing the path and by storing its end
 * point. Each Update then calls MoveMethod, which steers toward Path[0] and drops it on arrival.
 * Once the list is empty, AgentStop turns the character to its requested direction or removes it.
 * Rotation eases toward _newRotation separately from movement, and a waypoint with an in-animation
 * plays that animation instead of walking.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class MovementController : MonoBehaviour
{

    public event Action OnCantFindPath;
    public event Action<bool> OnFindPath;

    public ExtraSpeedMovement extraSpeedMovement;

    public bool IsMoving;
    /// <summary>
    /// Waypoints still to visit; Path[0] is the current target and is removed once it is reached or
    /// once its animation ends.
    /// </summary>
    public List<IWaypoint> Path = new List<IWaypoint>(64);

    public float moveSpeed = 5f;
    public float rotateSpeed = 5f;
    public float offset = 0.2f;
    /// <summary>
    /// MakePathSmooth runs this many passes plus one: 0 gives one pass, 1 gives two.
    /// </summary>
    public int smoothPathIterations = 1;

    /// <summary>
    /// Resolved in Awake from pathfinderName, and only when a GameController instance exists;
    /// FindPath and the string MoveToTarget use it without a null check.
    /// </summary>
    [NonSerialized]
    public WaypointPathfinder pathfinder;
    public string pathfinderName;

    public bool ignoreLockedWaypoints;

    /// <summary>
    /// Sideways shift added to the current and next node while more than one node remains; set by
    /// CalculateOffset.
    /// </summary>
    protected Vector3 relativeOffset;

    protected Transform _transform;

    /// <summary>
    /// End point of the current path, which Stop and ForceStop unlock in the pathfinder.
    /// </summary>
    protected Vector3 lastPosition;

    /// <summary>
    /// Direction code that AgentStop applies on arrival; -1 keeps the current facing.
    /// </summary>
    protected int _agentDirection;
    protected float _currentSpeed;

    protected bool _isRotate;
    protected Quaternion _newRotation;

    /// <summary>
    /// When set, arrival removes the character instead of turning it.
    /// </summary>
    protected bool _deleteAfter;

    /// <summary>
    /// Doubles the rotation lerp while the character is more than one unit from its node.
    /// </summary>
    protected float _deltarotationSpeed = 1f;

    private string _lastTargetPointName;

    /// <summary>
    /// Angle in degrees under which an idle character stops rotating.
    /// </summary>
    private float delta = 0.1f;
    private int layerMask = 1 << 10;

    private CharacterSystem.BaseCharacter character;
    private CharacterSystem.CharacterAnimatorController animatorController;

    protected static readonly Vector3 ZERO = Vector3.zero;
    const string FORWARD = "forward";

    public bool oldRotation = false;


    /// <summary>
    /// True from the start of a waypoint's in-animation until that node is dropped; GetCurrentSpeed
    /// reports zero during that time.
    /// </summary>
    private bool animationTrigger = false;
    public CharacterSystem.BaseCharacter baseCharacter
    {
        get { return character; }
    }

    private void Awake()
    {
        // AnimController is read right away, so a BaseCharacter is required on the same object.
        character = this.GetComponent<CharacterSystem.BaseCharacter>();
        animatorController = character.AnimController;
        _transform = this.transform;

        if (!string.IsNullOrEmpty(pathfinderName))
        {
            if (GameController.HasInstance)
            {
                pathfinder = GameController.Instance.WaypointsManager.GetSystem(pathfinderName);
            }
        }
    }

    private void OnEnable()
    {
        OnFindPath += SetList;
    }

    private void OnDisable()
    {
        OnFindPath -= SetList;
    }

    private void Update()
    {
        extraSpeedMovement.Update();

        // Movement runs while nodes remain; the first frame with an empty path and IsMoving still
        // set runs AgentStop once.
        if (Path.Count > 0)
        {
            MoveMethod();
        }
        else if (IsMoving)
        {
            AgentStop();
        }

        if (_isRotate)
        {
            Quaternion startRot = _transform.rotation;
            // Lerps by a fraction of the remaining angle each frame: with rotateSpeed 5, a factor
            // of 1 and a 0.02 s frame, t is 0.1, closing 10% of the gap.
            _transform.rotation = Quaternion.Lerp(startRot, _newRotation, rotateSpeed * _deltarotationSpeed * Time.deltaTime);

            // While moving, rotation never switches off; only an idle character stops once it is
            // within delta degrees.
            if (!IsMoving)
            {
                float angle = Quaternion.Angle(startRot, _newRotation);

                if (angle <= delta)
                {
                    _isRotate = false;
                }
            }
        }
    }

    public void SetIgnoreWaypoints(bool value)
    {
        ignoreLockedWaypoints = value;
    }

    public void Stop()
    {
        if (IsMoving)
        {
            AgentStop();
            pathfinder.UnlockPoint(lastPosition);
        }
    }

    public void ForceStop()
    {
        // The path is cleared first so that the next Update does not resume moving; the stop then
        // happens whatever IsMoving is.
        Path.Clear();

        AgentStop();
        if (pathfinder != null)
            pathfinder.UnlockPoint(lastPosition);
    }

    public void ResetMovement()
    {
        // IsMoving is left alone, so the next Update sees an empty path and calls AgentStop, which
        // now turns instead of removing.
        Path.Clear();
        _deleteAfter = false;
    }

    private void AgentStop()
    {
        IsMoving = false;
        _currentSpeed = 0f;
        animationTrigger = false;
        // Removal is deferred through InvokeHelper with a WaitForEndOfFrame; otherwise the stored
        // direction is applied, and SetDirection ignores -1.
        if (_deleteAfter)
        {
            _deleteAfter = false;
            InvokeHelper.Invoke(RemoveCharacter, new WaitForEndOfFrame());
        }
        else
        {
            SetDirection(_agentDirection);
        }
    }

    public void RemoveCharacter()
    {
        // A character registered with GameController is removed by name; any other is destroyed
        // directly.
        bool isExist = GameController.Instance.IsExistCharacter(character);

        if (isExist)
        {
            GameController.Instance.RemoveCharacterFromScene(character.characterName);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    public void SetDirection(int direction)
    {
        if (direction == -1)
            return;

        _agentDirection = direction;

        _newRotation = Quaternion.Euler(0f, GetAngleFromDirection(direction), 0f);

        _isRotate = true;
    }

    /// <summary>
    /// Same as SetDirection, but snaps the rotation and cancels any easing in progress.
    /// </summary>
    public void SetDirectionImmediate(int direction)
    {
        if (direction == -1)
            return;

        _agentDirection = direction;

        _transform.rotation = Quaternion.Euler(0f, GetAngleFromDirection(direction), 0f);

        _isRotate = false;
    }

    [Serializable]
    public class ExtraSpeedMovement
    {
        public bool useExtraSpeedMovement;
        public bool active;
        public float speedMultiply = 5f;

        public Renderer[] renderers = new Renderer[0];

        public void Update()
        {
            if (!useExtraSpeedMovement)
            {
                return;
            }

            // Active means every listed renderer is visible; with no renderers it stays true.
            active = true;
            for (int i = 0; i < renderers.Length; i++)
            {
                active &= renderers[i].isVisible;
            }
        }

        public float GetSpeed(float speed)
        {
            // Speed is multiplied only when the feature is enabled and a renderer is off screen: a
            // speed of 2 with speedMultiply 5 becomes 10.
            return (active || !useExtraSpeedMovement) ? speed : speed * speedMultiply;
        }
    }

    public float GetCurrentSpeed()
    {
        if (!IsMoving || animationTrigger)
            return 0f;

        return _currentSpeed;
    }

    public void FindPath(Vector3 startPosition, Vector3 endPosition)
    {
        // The result arrives later through OnFindPath, so callers set speed and direction before
        // this call, as MoveToTarget does.
        pathfinder.InsertInQueue(startPosition, endPosition, Path, ref OnFindPath, ignoreLockedWaypoints);
    }

    protected virtual void SetList(bool successful)
    {
        if (!successful)
        {
            // A failure only raises OnCantFindPath and leaves the movement state unchanged.
            EventHelper.SafeCall(OnCantFindPath);
            return;
        }
        if (Path.Count > 0)
        {
            IsMoving = true;

            // The offset is computed from the raw first segment before smoothing; smoothing keeps
            // the final node, so lastPosition is the requested end point.
            CalculateOffset();
            MakePathSmooth();
            lastPosition = Path[Path.Count - 1].position;
        }
        else
        {
            // An empty but successful path stops at once, applying the direction or the removal.
            AgentStop();
        }
    }

    public virtual void MakePathSmooth()
    {
        int k = smoothPathIterations;

        while (k-- >= 0)
        {
            for (int i = 0; i < Path.Count - 1; i++)
            {
                Vector3 pos = Path[i].position;

                // Node waypoints are cast to WaypointData, so any waypoint typed Node must be one.
                // Segments that touch a node with an in-animation are skipped (i advances twice),
                // so those nodes keep their exact positions.
                if(Path[i].waypointType == WaypointType.Node)
                {
                    WaypointData waypointData = (WaypointData)Path[i];

                    if(!string.IsNullOrEmpty(waypointData.inAnimation))
                    {
                        i++;
                        continue;
                    }

                }
                if(Path[i+1].waypointType == WaypointType.Node)
                {
                    WaypointData nextWaypointData = (WaypointData)Path[i + 1];

                    if(!string.IsNullOrEmpty(nextWaypointData.inAnimation))
                    {
                        i++;
                        continue;
                    }
                }


                Vector3 next = Path[i + 1].position;

                // Corner cutting: Path[i] is replaced by points at 25% and 75% of the way toward
                // Path[i+1]. One pass turns [A, B] into [A+0.25(B-A), A+0.75(B-A), B]; the final
                // node is never removed.
                Vector3 a = Vector3.Lerp(pos, next, 0.25f);
                Vector3 b = Vector3.Lerp(pos, next, 0.75f);

               
                Path.Insert(i + 1, new Waypoint(a));
                Path.Insert(i + 2, new Waypoint(b));
                Path.RemoveAt(i);

                // Together with the loop increment, this skips the inserted 75% point, so the next
                // segment starts at the old Path[i+1].
                i++;
            }
        }
    }

    public void OnDrawGizmosSelected()
    {
        if (Path == null)
        {
            return;
        }

        Gizmos.color = Color.green;

        for (int i = 0; i < Path.Count - 1; i++)
        {
            Gizmos.DrawSphere(Path[i].position, 0.25f);
            Gizmos.DrawLine(Path[i].position, Path[i + 1].position);
        }
    }

    public void MoveToTarget(Vector3 target, float speed, int directionAfter = -1, bool deleteObj = false)
    {
        // The state is stored before the request because SetList and AgentStop read it once the
        // path arrives.
        _deleteAfter = deleteObj;
        _currentSpeed = speed;
        _agentDirection = directionAfter;
        FindPath(_transform.position, target);
    }

    public void MoveToTarget(string target, float speed, int directionAfter = -1, bool deleteObj = false)
    {
        _lastTargetPointName = target;
        Vector3 targetPosition = pathfinder.GetNamedPointPosition(target);

        // At a speed of zero or below, the character is placed on the target before the path is
        // requested.
        if (speed <= 0f)
        {
            baseCharacter.SetPosition(targetPosition);
        }

        MoveToTarget(targetPosition, speed, directionAfter, deleteObj);
    }

    protected virtual void MoveMethod()
    {
        Vector3 position = _transform.position;

        // On the last node there is no next node, so the node itself stands in for it.
        bool onlyOne = Path.Count == 1;

		IWaypoint node = Path[0];
		IWaypoint nextNode = onlyOne ? node : Path[1];

		bool hasStartAnimation = false;

		Vector3 nodePosition = node.position;
		Vector3 nextNodePosition = nextNode.position;

        IsMoving = true;

        // Keeps the facing blend level when the next node starts an animation.
        if(nextNode.waypointType == WaypointType.Node && !string.IsNullOrEmpty(((WaypointData)nextNode).inAnimation))
        {
            nextNodePosition.y = nodePosition.y;
        }

        if (node.waypointType == WaypointType.Node && !string.IsNullOrEmpty(((WaypointData)node).inAnimation))
        {
            hasStartAnimation = true;
        }

        // A Teleport node snaps the character onto it and is dropped within the same frame.
        if(node.waypointType == WaypointType.Node && ((WaypointData)node).animationPlayType == WaypointData.AnimationType.Teleport)
        {
            this.transform.position = nodePosition;
            Path.RemoveAt(0);
            return;
        }

		if (hasStartAnimation)
		{
			// Height is ignored for an animated node, so both the facing direction and the arrival
			// distance are horizontal.
			position.y = nodePosition.y;
		}

		// The side offset is skipped on the final node so that the character ends exactly on it.
		if (!onlyOne)
		{
			nodePosition += relativeOffset;
			nextNodePosition += relativeOffset;
		}

		Vector3 direction = nodePosition - position;
		direction.y = 0;

		if (direction != ZERO)
		{
			// Lerp clamps lerpFactor to 1. Beyond 0.5 units the character faces the node; at 0.25 it
			// faces halfway toward the next one.
			float lerpFactor = direction.magnitude * 2f;
			if (!oldRotation)
				direction = Vector3.Lerp(nextNodePosition, nodePosition, lerpFactor) - position;

			Quaternion rot = Quaternion.LookRotation(direction);

            // Facing is updated only while the animator allows movement.
            if (animatorController.IsCanMove())
                _newRotation = rot;
			
            _isRotate = true;
		}

        if (hasStartAnimation)
        {
            _isRotate = false;
            var wpData = (WaypointData)node;
            animatorController.Animator.SetFloat(FORWARD, 0f);
            // Starts the node's animation only once; isWaitEndAnimation keeps the node in place
            // until it becomes false again.
            if ((animatorController.currentAnimation != wpData.inAnimation) && (!animationTrigger))
            {
                animationTrigger = true;
                _isRotate = false;
                animatorController.isWaitEndAnimation = true;

                animatorController.PlayAnimation(wpData.inAnimation, wpData.playTime, (int)wpData.animationPlayType, false);
                

                return;
            }
        }

        if (!hasStartAnimation && animatorController.IsCanMove())
            _transform.position = Vector3.MoveTowards(position, nodePosition, extraSpeedMovement.GetSpeed(_currentSpeed) * Time.deltaTime);

        // Measured from the position before this frame's step; below 0.15 (about 0.39 units) the
        // node counts as reached.
        float sqrDistance = (position - nodePosition).sqrMagnitude;

        if(hasStartAnimation)
        {
            if ((animationTrigger) && (!animatorController.isWaitEndAnimation))
            {
                animationTrigger = false;
                Path.RemoveAt(0);
            }
        }
        else if (sqrDistance < 0.15f)
        {
            // Computed before the removal, so it uses the segment from the reached node to the
            // next one.
            CalculateOffset();
            Path.RemoveAt(0);
        }

        if (sqrDistance > 1.0f)
        {
            _deltarotationSpeed = 2.0f;
        }
        else
        {
            _deltarotationSpeed = 1.0f;
        }
    }

    protected void CalculateOffset()
    {
        // With one node or none there is no segment, so there is no offset.
        if (Path.Count <= 1)
        {
            relativeOffset = ZERO;
            return;
        }

        Vector3 relative = Path[0].position - Path[1].position;
        // Perpendicular to the segment in the horizontal plane: going from (0,0,0) to (0,0,1) with
        // offset 0.2, the shift is (0.2,0,0), to the right in Unity's left-handed axes. Two
        // coincident nodes give a zero offset.
        relativeOffset = Vector3.Cross(relative, Vector3.up).normalized * offset;
    }

    /// <summary>
    /// Maps codes 0 to 7 to yaw in 45° steps: 0 is 180°, 2 is 270° and 4 is 360° (the same facing
    /// as the 0° used for any unknown code); 5 to 7 then run from 45° to 135°.
    /// </summary>
    public static float GetAngleFromDirection(int direction)
    {
        float angle;
        switch (direction)
        {
            case 0: angle = 180f; break;
            case 1: angle = 225f; break;
            case 2: angle = 270f; break;
            case 3: angle = 315f; break;
            case 4: angle = 360f; break;
            case 5: angle = 45f; break;
            case 6: angle = 90f; break;
            case 7: angle = 135f; break;
            default: angle = 0f; break;
        }
        return angle;
    }

    /// <summary>
    /// Only the string overload of MoveToTarget sets this, so it is null until that overload runs.
    /// </summary>
    public string GetLastTargetPointName()
    {
        return _lastTargetPointName;
    }
}
