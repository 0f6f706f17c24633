/*
 * Drives a character's Animator. Update feeds movement speed into the "forward" float and can pull
 * the camera toward the character. With frame skipping it also steps the Animator by hand at a
 * rate set by renderer visibility. PlayAnimation sets a bool or trigger and raises
 * isWaitEndAnimation. AnimationEnd clears that flag and sets isSetAnimationEnd, and it is called
 * from a timer, the CallEvent state behaviours, OnDisable and AnimatorActivate. An animation name
 * the Animator lacks stops movement and sends the AI back to idle.
 */
using UnityEngine;
using System.Linq;

namespace CharacterSystem
{
    public class CharacterAnimatorController : MonoBehaviour
    {
        public bool moveCamera = false;
        public float cameraLerpValue = 3f;

        [Header("FrameSkipping")]
        [Tooltip("Update Animator only each skipRateInvisible frame")]
        public bool frameSkipping = true;
        /// <summary>
        /// Number of frames skipped between manual Animator updates. With 60 the Animator steps on
        /// every 61st frame, and with 0 it steps every frame.
        /// </summary>
        public int skipRateInvisible = 60;
        public int skipRateVisible = 0;


        [SerializeField]
        private Animator _animator;

        public Animator Animator
        {
            get { return _animator; }
        }

        /// <summary>
        /// Read in Start after Rebind; PlayAnimation treats null as an Animator that is not ready
        /// yet.
        /// </summary>
        protected AnimatorControllerParameter[] parameters;

        private Transform _transform;
        [SerializeField]
        private MovementController _movementAgent;
        public MovementController MovementAgent
        {
            get { return _movementAgent; }
        }

        public Vector3 moveVector;

        public float magnitude;
        public float horizontalAngle;
        public Vector2 directAgent;

        /// <summary>
        /// isWaitEndAnimation is true between a successful PlayAnimation and its end, and
        /// isSetAnimationEnd becomes true when that end arrives.
        /// </summary>
        public bool isSetAnimationEnd = false;
        public bool isWaitEndAnimation = false;
        public string currentAnimation;

        public Renderer Renderer;

        private const string BLOCK_MOVE_TAG = "BlockMove";
        public const string FORWARD = "forward";

        public float forwardDampTime = 0.1f;

        void Awake()
        {
            _transform = transform;

            if (MovementAgent == null)
                _movementAgent = GetComponent<MovementController>();

        }

        private void Start()
        {
            if (Animator == null)
                _animator = GetComponent<Animator>() ?? transform.root.GetComponentInChildren<Animator>();

            if (Renderer == null)
            {
                Renderer = GetComponentInChildren<SkinnedMeshRenderer>();
                if (Renderer == null)
                {
                    Renderer = GetComponentInChildren<MeshRenderer>();
                }

                // Reached only when Renderer was not assigned beforehand. Once the Animator is
                // disabled, SkipUpdate in Update is what advances it.
                if (frameSkipping)
                {
                    _animator.enabled = false;
                }
            }

            // Parameters are read after Rebind so the cache matches the current controller.
            Animator.Rebind();
            parameters = Animator.parameters;
        }
        public void Update()
        {
            // Until a controller is assigned (for example by CharacterLoader), nothing runs,
            // including manual frame stepping.
            if (Animator.runtimeAnimatorController == null)
                return;

            if(MovementAgent != null)
            {                
                Animator.SetFloat(FORWARD, MovementAgent.GetCurrentSpeed(), forwardDampTime, Time.deltaTime);
            }

            if (moveCamera)
            {
                CameraController cc = CameraController.Instance;
                cc.MoveCameraByTargetPosition(transform.position, cameraLerpValue, CameraController.CommandPriority.Default);
            }

            if (frameSkipping)
            {
                if (Renderer.isVisible)
                {
                    SkipUpdate(skipRateVisible);
                }
                else
                {
                    SkipUpdate(skipRateInvisible);
                }
            }

        }

        void OnDisable()
        {
            AnimationEnd();
        }



        public bool IsCanMove()
        {
            if (Animator.runtimeAnimatorController == null)
                return false;

            // Movement is blocked while the current state on layer 0 carries the "BlockMove" tag,
            // and also when there is no controller.
            return !Animator.GetCurrentAnimatorStateInfo(0).IsTag(BLOCK_MOVE_TAG);
        }

        public void PlayBoolAnimation(string animName, bool isPlay)
        {
            bool hasAnim = parameters.Any((AnimatorControllerParameter param) => { return param.name == animName; });

            if (hasAnim)
            {
                Animator.SetBool(animName, isPlay);
            }
        }

        private string _lastBoolAnim;

        public void PlayAnimation(string animName, float animTime, int playCount = 0, bool reverse = false)
        {

            // When the Animator is not ready, the wait is raised and ended at once, so callers see
            // the animation as finished.
            if (!Animator.isInitialized || parameters == null)
            {
                isWaitEndAnimation = true;
                AnimationEnd(animName);
                return;
            }

            bool hasAnim = parameters.Any((AnimatorControllerParameter param) => { return param.name == animName; });

            if (hasAnim)
            {
                isWaitEndAnimation = true;
                isSetAnimationEnd = false;

                // A playCount of 0 uses a bool that a timer clears after animTime seconds. Any
                // other value fires a trigger, whose end must come from a state behaviour.
                if (playCount == 0)
                {
                    // All bool parameters are cleared first, so only one bool animation is active
                    // at a time.
                    for (int i = 0, count = parameters.Count(); i < count; i++)
                    {
                        if (parameters[i].type == AnimatorControllerParameterType.Bool)
                            Animator.SetBool(parameters[i].name, false);
                    }

                    Animator.SetBool(animName, true);
                    _lastBoolAnim = animName;

                    currentAnimation = animName;

                    // The callback reads currentAnimation when it fires, not animName. With
                    // PlayAnimation("A", 2) followed by "B" one second later, the timer clears B's
                    // bool at two seconds.
                    InvokeHelper.Invoke(() =>
                    {
                        SetBoolFalse();
                    }, animTime, false);
                }
                else
                {
                    Animator.SetTrigger(animName);
                    currentAnimation = animName;
                }
            }
            else
            {            
                // For a name the Animator lacks, the animation counts as ended at once, and the
                // character is stopped, its AI action finished and idle started.
                isWaitEndAnimation = false;
                isSetAnimationEnd = true;

                MovementAgent.ForceStop();
                MovementAgent.baseCharacter.CharacterAI.Finish();
                MovementAgent.baseCharacter.CharacterAI.StartIdle();

                isSetAnimationEnd = true;
            }
        }

        public void ResetAnimation(string animName)
        {
            bool hasAnim = parameters.Any((AnimatorControllerParameter param) => { return param.name == animName; });

            if (hasAnim)
            {
                AnimatorControllerParameter param = parameters.First((AnimatorControllerParameter prm) => { return prm.name == animName; });

                // Triggers are reset and bools set false; other parameter types are left
                // untouched.
                switch (param.type)
                {
                    case AnimatorControllerParameterType.Trigger:
                        Animator.ResetTrigger(animName);
                        break;
                    case AnimatorControllerParameterType.Bool:
                        Animator.SetBool(animName, false);
                        break;
                    default:
                        break;
                }
            }
        }

        public void ResetAnimations()
        {
            SetBoolFalse();
        }

        private void SetBoolFalse()
        {
            if(Animator == null)
            {
                return;
            }

            // With no current animation no bool is changed, but AnimationEnd still runs.
            if (!string.IsNullOrEmpty(currentAnimation))
            {
                Animator.SetBool(currentAnimation, false);
            }
            AnimationEnd(currentAnimation);
        }

        /// <summary>
        /// Acts only while an end is awaited, so later calls from timers or state behaviours change
        /// nothing. Any name passed in is ignored.
        /// </summary>
        public void AnimationEnd(string animName)
        {
            if (isWaitEndAnimation)
            {
                isWaitEndAnimation = false;
                isSetAnimationEnd = true;
                currentAnimation = string.Empty;
            }
        }

        /// <summary>
        /// Unlike the overload above, this keeps currentAnimation; OnDisable uses it to release a
        /// pending wait.
        /// </summary>
        public void AnimationEnd()
        {
            if (isWaitEndAnimation)
            {
                isWaitEndAnimation = false;
                isSetAnimationEnd = true;
            }
        }

        public void AnimatorActivate(bool enable)
        {
            Animator.enabled = enable;
            // Enabling or disabling the Animator always ends the pending animation.
            AnimationEnd(currentAnimation);
        }

        [ContextMenu("GetComponents")]
        private void GetComponents()
        {
            if (MovementAgent == null)
                _movementAgent = GetComponent<MovementController>();

            if (Animator == null)
                _animator = GetComponent<Animator>() ?? transform.root.GetComponentInChildren<Animator>();
            if (Renderer == null)
                Renderer = GetComponentInChildren<Renderer>();

            if (Animator && Renderer && frameSkipping)
                Animator.enabled = false;
        }

        protected float skipTimer = 0;
        /// <summary>
        /// skipTimer sums the skipped frame times so the manual update catches up. Example: with
        /// skipRate 2 at 0.02 s per frame, two frames count up to 2 and 0.04 s, and the third calls
        /// Update(0.06).
        /// </summary>
        public void SkipUpdate(float skipRate)
        {
            if (skipCounter >= skipRate)
            {
                Animator.Update(Time.deltaTime + skipTimer);
                skipCounter = 0;
                skipTimer = 0;
            }
            else
            {
                skipCounter++;
                skipTimer += Time.deltaTime;
            }
        }

        private int skipCounter = 0;
    }
}
