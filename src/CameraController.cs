/*
 * Drives an orthographic camera that pans across a flat XY plane and changes its orthographic
 * size, from touch, mouse and input-controller zoom flags, or from public move, follow and zoom
 * commands. LateUpdate reads input, with one finger or the mouse button becoming a drag and two
 * fingers a pinch, then applies the current ICameraZoom strategy and steps the current
 * ICameraMovement strategy toward _targetPosition, keeping the camera's z. The ICameraConstraints
 * object clamps _targetPosition whenever it is set, again every FixedUpdate, and recomputes its
 * limits after each zoom step. Public commands carry a CommandPriority and are dropped when it is
 * below MinCommandPriority. RectCameraConstraints is the constraint type created here;
 * PolygonCameraConstraints offers a polygon-based clamp with the same interface.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Linq;

public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Ordered by declaration, so Default &lt; FUE &lt; Drag &lt; High; IsCommandValid accepts a
    /// command only when its priority is at least MinCommandPriority, so setting MinCommandPriority
    /// to Drag blocks Default and FUE commands but still lets drags and High commands through.
    /// </summary>
    public enum CommandPriority
    {
        Default,
        FUE,
        Drag,
        High
    }

    public BaseInputController inputController;
    public float defaultLerpValue;
    public float zoomLerpValue = 3;
    public float zoomSpeed;
    public float initialOrthographicSize;
    public float minOrthographicSize;
    public float maxOrthographicSize;
    public float defaultOrthographicSize;
    public float minOrthographicSizeTouch;
    public float maxOrthographicSizeTouch;
    /// <summary>
    /// Numerator for quest zoom values: a value of 2 with this field at 10 targets an orthographic
    /// size of 5, and GetCurrentZoomValue reverses the division.
    /// </summary>
    [SerializeField] private float _defaultZoomOrthographicSize;
    public Rect cameraVisibleRect;
    /// <summary>
    /// Multiplies both maximum sizes when isSD is true, e.g. a maximum of 20 becomes 16 with the
    /// default 0.8.
    /// </summary>
    public float reduceMaxOrthographicSizeOnSD = 0.8f;
    /// <summary>
    /// Extra world-space margin the constraints allow outside the limits while a drag is active;
    /// once Drag turns false the strict limits pull the target back.
    /// </summary>
    public float maxToleranceForCameraMovement;
    /// <summary>
    /// Threshold for both IsZooming (size gap) and IsTargetPositionAchieved (XY distance).
    /// </summary>
    public float epsilon;
    /// <summary>
    /// Seconds of last-frame velocity added at release: a 20 px move over 0.02 s with 0.3 adds 20 *
    /// (0.3 / 0.02) = 300 px to the release point.
    /// </summary>
    public float slideCoefficient = .3f;

    [SerializeField] private AnimationCurve _slideCurve;
    [SerializeField] private AnimationCurve _questCurve;
    [SerializeField] private float _defaultQuestMovementDurationMultiplier;

    [SerializeField] private AnimationCurve _zoomCurve;
    [SerializeField] private float _defaultQuestZoomDurationMultiplier;

    [SerializeField] private AnimationCurve _addZoomCurve;

    [SerializeField] private float _maxMoveZoom = 12f;
    [SerializeField] private float _distanceMultiplier = 0.1f;
    
    [SerializeField] private Vector3 _offset = Vector3.down;

    public Camera MainCamera { get; private set; }

    public bool IsFreezed { get; set; }

    private Rect m_CameraLockLimits;
    private Rect m_CameraUnlockRect = new Rect(new Vector2(-1073741824f, -1073741824f), new Vector2(2147483648f, 2147483648f));

    public bool IsMovingToTarget
    {
        // False when no movement strategy is set; otherwise the strategy decides whether it is
        // still moving.
        get { return _cameraMovement != null && _cameraMovement.IsMoving(this); }
    }

    public bool IsTargetPositionAchieved()
    {
        // Compares only X and Y, since Vector2.Distance drops the camera's z.
        return GetDistanceToTargetPosition() <= epsilon;
    }

    public bool IsZooming { get; private set; }
    public bool ForceZoom { get; set; }

    public CommandPriority MinCommandPriority { get; set; }

    public bool Drag
    {
        get { return _drag; }
    }

    public static CameraController Instance { get; private set; }

    private bool _drag = false;
    private float _lerpValue;

    /// <summary>
    /// World XY point every movement strategy heads toward; LateUpdate never changes the camera's z
    /// from it.
    /// </summary>
    private Vector2 _targetPosition;

    /// <summary>
    /// Drag anchors: the screen point where the drag began and the camera position then; each frame
    /// offsets from these rather than adding deltas, so repeated frames do not accumulate drift.
    /// </summary>
    private Vector2 _initialTouchPosition;
    private Vector2 _initialCameraPosition;

    /// <summary>
    /// True during a pinch; while set, LateUpdate skips strategy-based zoom because the pinch
    /// writes orthographicSize directly.
    /// </summary>
    private bool _zoomingByTouch = false;
    private float _targetOrthograpicSize;
    private float _initialOrthograpicSize;
    private float _initialTouchDistance;

    private Vector2 _initialMidPointScreen;
    private Vector2 _initialWorldPointBeforeZoom;

    private float _ascpectRatio;

    private Rect _currentCameraRectLimits;

    /// <summary>
    /// Camera forward captured in Awake; GetPointOnCameraPlane casts backward along it.
    /// </summary>
    public Vector3 _targetForward;

    /// <summary>
    /// Plane with normal +Z through the camera's position at Awake; world targets are projected
    /// onto it.
    /// </summary>
    private Plane _cameraPlane;
    public bool _followTransform;
    public Transform _targetTransform;

    private PhysicsRaycaster _physicsRaycaster;
    private GraphicRaycaster _graphicRaycaster;
    /// <summary>
    /// Reused by every CheckUIRaycast call and cleared before each raycast.
    /// </summary>
    private List<RaycastResult> _cachedList = new List<RaycastResult>(32);

    /// <summary>
    /// One shared pointer event; only its position is changed before each raycast.
    /// </summary>
    private readonly PointerEventData _cashedPointerEventData = new PointerEventData(null);

    private bool isSD = false;

    /// <summary>
    /// Last-frame movement kept for the slide that DragRelease adds when the finger or button is
    /// released.
    /// </summary>
    private Vector2 _prevTouchPosition;
    private Vector2 _lastDelta;
    private float _lastDeltaTime;

    private Transform _cameraTransform;
    /// <summary>
    /// Starts null; LateUpdate falls back to the cached lerp zoom whenever no zoom is in progress.
    /// </summary>
    private ICameraZoom _cameraZoom;
    private ICameraMovement _cameraMovement;
    private ICameraZoom _lerpCachedZoom;
    private ICameraZoom _immediateCachedZoom;

    /// <summary>
    /// Finger id of the single touch in the previous frame, or -1 when there was not exactly one
    /// touch.
    /// </summary>
    private int _lastFingerId = -1;

    private bool _disableCameraConstraints;

    private ICameraConstraints _cameraConstraints = new RectCameraConstraints();

    /// <summary>
    /// Frames spent with exactly one touch; a pinch can only start while this is zero, and it is
    /// reset to zero only when neither the single-touch nor the pinch branch runs.
    /// </summary>
    private int _touchTime = 0;


    private int touchTime = 0;
    /// <summary>
    /// Sets up shared state before any update: registers the static instance, flattens local z,
    /// starts the target at the current position, builds the cached strategies, clamps the initial
    /// size and computes the first constraint limits.
    /// </summary>
    void Awake()
    {
        Instance = this;
        _cameraTransform = transform;
        MainCamera = GetComponent<Camera>();
        // Aspect ratio is read once, so later screen-size changes are not reflected in it.
        _ascpectRatio = (float)Screen.width / (float)Screen.height;
        var position = transform.localPosition;
        position.z = 0;
        transform.localPosition = position;

        _targetPosition = transform.position;
        _cameraMovement = new LerpCameraMovement(defaultLerpValue);
        _lerpCachedZoom = new LerpCameraZoom(zoomLerpValue);
        _immediateCachedZoom = new ImmediateCameraZoom();

        // isSD is still false at this point, so this clamp uses the full maxOrthographicSize.
        _targetOrthograpicSize = ClampCameraOrtographicZoom(initialOrthographicSize);
        MainCamera.orthographicSize = _targetOrthograpicSize;

        _lerpValue = defaultLerpValue;
        _targetForward = transform.rotation * Vector3.forward;
        _cameraPlane = new Plane(Vector3.forward, transform.position);

        // Init must precede Update, because Update reads the controller's camera size and visible
        // rect.
        _cameraConstraints.Init(this);
        _cameraConstraints.Update();

        // Without a graphic raycaster, CheckUIRaycast reports no UI under any point, so input is
        // never blocked by UI.
        if (MonoSingleton<UIMainController>.HasInstance)
        {
            _graphicRaycaster = MonoSingleton<UIMainController>.Instance.GetComponent<GraphicRaycaster>();
        }

        _physicsRaycaster = GetComponent<PhysicsRaycaster>();

        if (MonoSingleton<AssetBundlesLoader>.HasInstance)
        {
            isSD = MonoSingleton<AssetBundlesLoader>.Instance.GetAssetBundleVariant() ==
                   AssetBundlesLoader.AssetBundlesVariant.GraphicsSD;
        }
    }

    /// <summary>
    /// Re-clamps the target every physics step so it follows limits that shift after zooming or
    /// when a drag ends and its tolerance disappears.
    /// </summary>
    void FixedUpdate()
    {
        if (IsFreezed)
        {
            return;
        }

        ClampTargetPosition();
    }

    void LateUpdate()
    {
        if (!IsFreezed)
        {
            // Any touch forces the lerp zoom, replacing a quest or immediate zoom strategy.
            if (Input.touchCount > 0)
            {
                _cameraZoom = _lerpCachedZoom;

                if (Input.touchCount == 1)
                {
                    _touchTime++;

                    ProcessSingleTouch(Input.GetTouch(0));
                }
                else if (Input.touchCount == 2 && _touchTime == 0)
                {
                    ProcessDoubleTouch(Input.GetTouch(0), Input.GetTouch(1));
                }
                else
                {
                    // Three or more touches, or the frame described above, cancel both drag and
                    // pinch.
                    _touchTime = 0;
                    _zoomingByTouch = false;
                    _drag = false;
                }

                _lastFingerId = Input.touchCount == 1 ? Input.GetTouch(0).fingerId : -1;
            }
            else
            {
                // Mouse path, used only when there are no touches; zoom steps are ignored while
                // the pointer is over UI.
                ProcessMouse();
                var isUIRaycast = CheckUIRaycast(Input.mousePosition);

                // ZoomOut lowers the target size by zoomSpeed and ZoomIn raises it; the value is
                // clamped later, only when the zoom is applied.
                if (inputController.ZoomOut)
                {
                    if (!isUIRaycast)
                    {
                        _targetOrthograpicSize -= zoomSpeed;
                        _cameraZoom = _lerpCachedZoom;
                    }
                }

                if (inputController.ZoomIn)
                {
                    if (!isUIRaycast)
                    {
                        _targetOrthograpicSize += zoomSpeed;
                        _cameraZoom = _lerpCachedZoom;
                    }
                }
            }
        }
        else
        {
            _zoomingByTouch = false;
            _drag = false;
        }

        if (!_zoomingByTouch)
        {
            var delta = Mathf.Abs(_targetOrthograpicSize - MainCamera.orthographicSize);

            IsZooming = (delta > epsilon);

            // ForceZoom keeps the strategy running even when the size is already within epsilon of
            // the target.
            if ((IsZooming || ForceZoom) && _cameraZoom != null)
            {
                _targetOrthograpicSize = ClampCameraOrtographicZoom(_targetOrthograpicSize);
                MainCamera.orthographicSize = _cameraZoom.Zoom(MainCamera.orthographicSize, _targetOrthograpicSize);

                // The limits depend on the orthographic size, so they are recomputed after every
                // size change.
                _cameraConstraints.Update();
            }
            else
            {
                // Once the target size is reached, any custom or quest zoom strategy is replaced
                // by the lerp zoom.
                _cameraZoom = _lerpCachedZoom;
            }
        }

        Vector2 myPosition;
        // Following overrides _targetPosition every frame before movement, so direct targets set
        // elsewhere are lost unless following is reset first.
        if (_followTransform && _targetTransform != null &&
            GetPointOnCameraPlane(_targetTransform.position, out myPosition))
        {
            _targetPosition = myPosition;
        }

        if (IsMovingToTarget)
        {
            // A strategy may supply a new target mid-move; it is clamped like any other target.
            var newTargetPosition = _cameraMovement.ShouldUpdateTargetPosition(this);
            if (newTargetPosition.HasValue)
            {
                _targetPosition = newTargetPosition.Value;
                ClampTargetPosition();
            }

            // Move to target.
            var newPos = _cameraMovement.Move(_cameraTransform, _targetPosition);
            // Only X and Y come from the strategy; the camera keeps its own z.
            _cameraTransform.position = new Vector3(newPos.x, newPos.y, _cameraTransform.position.z);
        }
    }

    /// <summary>
    /// Example: with min 3, max 20 and isSD true, the cap is 20 * 0.8 = 16, so 25 becomes 16 and 1
    /// becomes 3.
    /// </summary>
    float ClampCameraOrtographicZoom(float value)
    {
        var realMaxOrthographicSize = isSD ? maxOrthographicSize * reduceMaxOrthographicSizeOnSD : maxOrthographicSize;
        return Mathf.Clamp(value, minOrthographicSize, realMaxOrthographicSize);
    }

    /// <summary>
    /// Pinch zoom uses its own touch limits and Time.unscaledDeltaTime, so it still works while
    /// time is scaled; at 60 fps with zoomLerpValue 3 each frame closes about 5% of the gap.
    /// </summary>
    private void ChangeOrthographicSizeByMultiTouch(float orthographicSize)
    {
        var realMaxOrthographicSize = isSD
            ? maxOrthographicSizeTouch * reduceMaxOrthographicSizeOnSD
            : maxOrthographicSizeTouch;
        _targetOrthograpicSize = orthographicSize;
        _targetOrthograpicSize = Mathf.Clamp(_targetOrthograpicSize, minOrthographicSizeTouch, realMaxOrthographicSize);
        MainCamera.orthographicSize =
            Mathf.Lerp(MainCamera.orthographicSize, _targetOrthograpicSize, zoomLerpValue * Time.unscaledDeltaTime);
    }

    /// <summary>
    /// Holding button 0 drags; the first frame without it while a drag is active releases it.
    /// </summary>
    private void ProcessMouse()
    {
        if (Input.GetMouseButton(0))
        {
            DragCamera(Input.mousePosition);

            // On the first held frame DragCamera has just set _prevTouchPosition to this point, so
            // the delta is zero.
            _lastDelta = (Vector2)Input.mousePosition - _prevTouchPosition;
            _lastDeltaTime = Time.deltaTime;

            _prevTouchPosition = Input.mousePosition;
        }
        else if (_drag)
        {
            DragRelease(Input.mousePosition);
        }
    }

    private void ProcessSingleTouch(Touch touch0)
    {
        _zoomingByTouch = false;
        // A different finger or a fresh press clears the drag so DragCamera records new anchors
        // instead of jumping.
        if (_lastFingerId != touch0.fingerId || IsTouchBegan(touch0))
        {
            _drag = false;
        }

        if (IsTouching(touch0))
        {
            DragCamera(touch0.position);

            _lastDelta = touch0.deltaPosition;
            _lastDeltaTime = touch0.deltaTime;
        }

        if (IsTouchEnded(touch0))
        {
            DragRelease(touch0.position);
        }
    }

    /// <summary>
    /// The first call records anchors unless the point is over UI; later calls move the camera
    /// opposite to the world offset, so if the point under the finger has shifted +2 in x, the
    /// camera goes to anchor x - 2 and the grabbed world point stays under the finger.
    /// </summary>
    private void DragCamera(Vector2 point)
    {
        if (!_drag)
        {
            // Clamping to the screen is used only for the UI test; the anchor keeps the unclamped
            // point.
            Vector2 position = ClampMousePositionByGameView(point);
            var isUIRaycast = CheckUIRaycast(position);
            if (!isUIRaycast)
            {
                _initialTouchPosition = point;
                _initialCameraPosition = MainCamera.transform.position;
                _prevTouchPosition = point;
                _drag = true;
            }
        }
        else
        {
            Vector2 difference = MainCamera.ScreenToWorldPoint(point) - MainCamera.ScreenToWorldPoint(_initialTouchPosition);
            Vector3 position = _initialCameraPosition;
            position.x -= difference.x;
            position.y -= difference.y;
            MoveCameraToPosition(position, CommandPriority.Drag);
        }
    }

    /// <summary>
    /// Does nothing unless a drag is active; otherwise it extrapolates the release point by the
    /// last velocity and slides there with _slideCurve.
    /// </summary>
    private void DragRelease(Vector2 point)
    {
        if (!_drag)
        {
            return;
        }

        _drag = false;

        // Guards the division below; with zero time no slide happens and the camera stays where
        // the drag left it.
        if (_lastDeltaTime > 0)
        {
            point += _lastDelta * (slideCoefficient / _lastDeltaTime);

            Vector2 difference = MainCamera.ScreenToWorldPoint(point) -
                                 MainCamera.ScreenToWorldPoint(_initialTouchPosition);
            var position = _initialCameraPosition;
            position.x -= difference.x;
            position.y -= difference.y;
            MoveCameraToPositionByAnimCurve(position, CommandPriority.Drag);
        }
    }

    private Vector2 ClampMousePositionByGameView(Vector2 pos)
    {
        Vector2 localRef = new Vector2();
        localRef.x = pos.x;
        localRef.y = pos.y;
        localRef.x = Mathf.Clamp(localRef.x, 0.0f, Screen.width);
        localRef.y = Mathf.Clamp(localRef.y, 0.0f, Screen.height);
        return localRef;
    }

    /// <summary>
    /// The first frame records the baseline size and finger distance if at least one finger is off
    /// UI; later frames scale the baseline size by GetScaleFactor.
    /// </summary>
    private void ProcessDoubleTouch(Touch touch0, Touch touch1)
    {
        _drag = false;

        if (!_zoomingByTouch)
        {
            var t1 = touch0.position;
            var t2 = touch1.position;

            var isUIRaycastTouch1 = CheckUIRaycast(touch0.position);
            var isUIRaycastTouch2 = CheckUIRaycast(touch1.position);
            if (!isUIRaycastTouch1 || !isUIRaycastTouch2)
            {
                _initialOrthograpicSize = MainCamera.orthographicSize;
                _initialTouchDistance = Vector2.Distance(t1, t2);
                _initialMidPointScreen = (touch0.position + touch1.position) * 0.5f;
                _initialWorldPointBeforeZoom = MainCamera.ScreenToWorldPoint(_initialMidPointScreen);

                _zoomingByTouch = true;
            }
        }
        else
        {
            float currentDistance = Vector2.Distance(touch0.position, touch1.position);
            float scaleFactor = GetScaleFactor(currentDistance);

            ChangeOrthographicSizeByMultiTouch(_initialOrthograpicSize * scaleFactor);
        }
    }

    public void MoveCameraToPosition(Vector2 worldPosition, CommandPriority commandPriority = CommandPriority.Default)
    {
        MoveCameraToPosition(worldPosition, defaultLerpValue, commandPriority);
    }

    /// <summary>
    /// Each call replaces the movement with a new lerp movement and resets the zoom to the lerp
    /// zoom, ending any curve-driven zoom.
    /// </summary>
    public void MoveCameraToPosition(Vector2 worldPosition, float lerpValue,
        CommandPriority commandPriority = CommandPriority.Default)
    {
        if (!IsCommandValid(commandPriority))
        {
            return;
        }

        _targetPosition = worldPosition;

        _cameraMovement = new LerpCameraMovement(lerpValue);
        _cameraZoom = _lerpCachedZoom;
        ClampTargetPosition();
    }

    public void MoveCameraToPositionByAnimCurve(Vector2 worldPosition,
        CommandPriority commandPriority = CommandPriority.Default)
    {
        if (!IsCommandValid(commandPriority))
        {
            return;
        }

        _targetPosition = worldPosition;

        // Starts the curve from the camera's current position, so a slide after release continues
        // from where the drag left the camera.
        _cameraMovement = new AnimCurveCameraMovement(transform.position, _slideCurve, 1);
        ClampTargetPosition();
    }

    /// <summary>
    /// Logs an error and changes nothing when the point cannot be projected onto the camera plane.
    /// </summary>
    public void MoveCameraByTargetPositionImmediately(Vector3 targetPosition,
        CommandPriority commandPriority = CommandPriority.Default)
    {
        if (!IsCommandValid(commandPriority))
        {
            return;
        }

        Vector2 pos;
        bool ok = GetPointOnCameraPlane(targetPosition, out pos);
        if (ok)
        {
            _targetPosition = pos;

            _cameraMovement = new ImmediateCameraMovement();
            ClampTargetPosition();
        }
        else
        {
            Debug.LogError("Wrong targetPosition");
        }
    }

    /// <summary>
    /// A durationMultiplier of zero or less falls back to the serialized default.
    /// </summary>
    public void MoveCameraByQuestTargetPosition(Vector3 targetPosition, float durationMultiplier,
        CommandPriority commandPriority = CommandPriority.Default)
    {
        if (!IsCommandValid(commandPriority))
        {
            return;
        }

        Vector2 pos;
        bool ok = GetPointOnCameraPlane(targetPosition, out pos);
        if (ok)
        {
            // Stops following so LateUpdate does not overwrite the new target.
            ResetTargetTransform();
            _targetPosition = pos;

            var startPosition = transform.position;
            _cameraMovement = new QuestCameraMovement(startPosition, pos, _questCurve, durationMultiplier > 0
                ? durationMultiplier
                : _defaultQuestMovementDurationMultiplier);
            ClampTargetPosition();
        }
        else
        {
            Debug.LogError("Wrong targetPosition");
        }
    }

    public void MoveCameraByTargetPosition(Vector3 targetPosition, float lerpValue,
        CommandPriority commandPriority = CommandPriority.Default)
    {
        if (!IsCommandValid(commandPriority))
        {
            return;
        }

        Vector2 pos;
        bool ok = GetPointOnCameraPlane(targetPosition, out pos);
        if (ok)
        {
            ResetTargetTransform();
            MoveCameraToPosition(pos, lerpValue, commandPriority);
        }
        else
        {
            Debug.LogError("Wrong targetPosition");
        }
    }

    /// <summary>
    /// Moves along the quest curve and then hands over to a lerp follow; the target is taken from
    /// the transform each frame in LateUpdate, and clamping happens there and in FixedUpdate.
    /// </summary>
    public void SetTargetTransformByQuest(Transform targetTransform, float lerpValue, float durationMultiplier,
        CommandPriority commandPriority = CommandPriority.Default)
    {
        if (!IsCommandValid(commandPriority))
        {
            return;
        }

        var lerpMoveMent = new LerpCameraMovement(lerpValue);

        _cameraMovement = new AnimCurveCameraMovementWithFallback(transform.position, _questCurve, lerpMoveMent,
            durationMultiplier > 0 ? durationMultiplier : _defaultQuestMovementDurationMultiplier);
        _followTransform = true;
        _targetTransform = targetTransform;
    }

    public void SetTargetTransform(Transform targetTransform, float lerpValue,
        CommandPriority commandPriority = CommandPriority.Default)
    {
        if (!IsCommandValid(commandPriority))
        {
            return;
        }

        _cameraMovement = new LerpCameraMovement(lerpValue);
        _cameraZoom = _lerpCachedZoom;

        _followTransform = true;
        _targetTransform = targetTransform;
    }

    /// <summary>
    /// Not priority-gated. Example: value 2 with _defaultZoomOrthographicSize 10 targets 5 after
    /// clamping; with the flag set, any value below 1 targets defaultOrthographicSize without
    /// clamping; a value of 0 without the flag divides to infinity and clamps to the maximum.
    /// </summary>
    public void ZoomCameraByQuest(float value, bool immediately = false,
        bool useDefaultOrthographicSizeIfValueLessThanOne = false)
    {
        _zoomingByTouch = false;

        _targetOrthograpicSize = (useDefaultOrthographicSizeIfValueLessThanOne && value < 1)
            ? defaultOrthographicSize
            : ClampCameraOrtographicZoom(_defaultZoomOrthographicSize / value);

        _cameraZoom = !immediately
            ? new AnimCurveCameraZoom(MainCamera.orthographicSize, _zoomCurve, _defaultQuestZoomDurationMultiplier)
            : _immediateCachedZoom;
    }

    /// <summary>
    /// Uses defaultOrthographicSize as the numerator, not the quest field: value 2 with a default
    /// of 8 targets 4.
    /// </summary>
    public void ZoomCamera(float value, bool immediately = false)
    {
        _zoomingByTouch = false;

        _targetOrthograpicSize = ClampCameraOrtographicZoom(defaultOrthographicSize / value);

        _cameraZoom = !immediately ? _lerpCachedZoom : _immediateCachedZoom;
    }

    /// <summary>
    /// Sets the size at once and refreshes both the limits drawn as gizmos and the constraint
    /// limits, so a clamp in the same frame uses the new size.
    /// </summary>
    public void ZoomCameraImmediately(float value)
    {
        _zoomingByTouch = false;

        _targetOrthograpicSize = ClampCameraOrtographicZoom(defaultOrthographicSize / value);

        MainCamera.orthographicSize = _targetOrthograpicSize;
        RecalculateCameraRectLimits();
        _cameraConstraints.Update();
    }

    /// <summary>
    /// One object serves as both the movement and zoom strategy so both advance together; values of
    /// 1 or more divide the quest field, and smaller values target defaultOrthographicSize.
    /// </summary>
    public void QuestMoveWithZoom(Vector3 targetPosition, float value)
    {
        if (!IsCommandValid(CommandPriority.Default))
        {
            return;
        }

        Vector2 pos;
        bool ok = GetPointOnCameraPlane(targetPosition, out pos);
        if (ok)
        {
            ResetTargetTransform();
            _targetPosition = pos;

            _zoomingByTouch = false;

            _targetOrthograpicSize = value >= 1
                ? ClampCameraOrtographicZoom(_defaultZoomOrthographicSize / value)
                : defaultOrthographicSize;

            var startPosition = transform.position;

            // Passes the SD-reduced maximum as the upper zoom bound.
            var maxZoomSize = ClampCameraOrtographicZoom(maxOrthographicSize);

            QuestCameraMovementWithZoom questCameraMovement = new QuestCameraMovementWithZoom(startPosition, pos, _questCurve, MainCamera.orthographicSize,
                _targetOrthograpicSize, _zoomCurve, _addZoomCurve, maxZoomSize, _distanceMultiplier,
                _defaultQuestZoomDurationMultiplier);
            _cameraMovement = questCameraMovement;
            _cameraZoom = questCameraMovement;

            ClampTargetPosition();
        }
        else
        {
            Debug.LogError("Wrong targetPosition");
        }
    }

    /// <summary>
    /// Inverse of the quest zoom mapping: size 5 with the field at 10 gives 2.
    /// </summary>
    public float GetCurrentZoomValue()
    {
        return _defaultZoomOrthographicSize / MainCamera.orthographicSize;
    }

    public void ResetTargetTransform()
    {
        _followTransform = false;
        _targetTransform = null;
    }

    /// <summary>
    /// Restores the lerp zoom strategy, dropping any custom zoom.
    /// </summary>
    public void ResetSpeed()
    {
        _lerpValue = defaultLerpValue;
        _cameraZoom = _lerpCachedZoom;
    }

    public float GetDistanceToTargetPosition()
    {
        return Vector2.Distance(transform.position, _targetPosition);
    }

    /// <summary>
    /// Equals 1 when the size matches initialOrthographicSize, for example right after Awake when
    /// that value is within the clamp range.
    /// </summary>
    public float Scale
    {
        get { return MainCamera.orthographicSize / initialOrthographicSize; }
    }

    /// <summary>
    /// Also toggles the physics raycaster, so world clicks through this camera follow its enabled
    /// state.
    /// </summary>
    public void Enable()
    {
        MainCamera.enabled = true;
        _physicsRaycaster.enabled = true;
    }

    public void Disable()
    {
        MainCamera.enabled = false;
        _physicsRaycaster.enabled = false;
    }

    /// <summary>
    /// Passing false makes ClampTargetPosition return early, so targets can leave the limits.
    /// </summary>
    public void LockCameraRect(bool value)
    {
        _disableCameraConstraints = !value;
    }

    /// <summary>
    /// These setters install caller-built strategies, subject to the same priority rule as the
    /// built-in commands.
    /// </summary>
    public void SetMovement(ICameraMovement movement, CommandPriority commandPriority = CommandPriority.Default)
    {
        if (!IsCommandValid(commandPriority))
        {
            return;
        }

        _cameraMovement = movement;
    }

    public void SetZoom(ICameraZoom zoom, CommandPriority commandPriority = CommandPriority.Default)
    {
        if (!IsCommandValid(commandPriority))
        {
            return;
        }

        _cameraZoom = zoom;
    }

    public void SetMoveWithZoom(ICameraMovement movement, ICameraZoom zoom,
        CommandPriority commandPriority = CommandPriority.Default)
    {
        if (!IsCommandValid(commandPriority))
        {
            return;
        }

        _cameraMovement = movement;
        _cameraZoom = zoom;
    }

    private bool IsTouchBegan(Touch touch)
    {
        return touch.phase == TouchPhase.Began;
    }

    /// <summary>
    /// Began counts as touching, so the drag anchor is recorded on the press frame.
    /// </summary>
    private bool IsTouching(Touch touch)
    {
        return touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved ||
               touch.phase == TouchPhase.Stationary;
    }

    /// <summary>
    /// Only Ended triggers a release; a Canceled touch leaves the drag without a slide until a
    /// later touch resets it.
    /// </summary>
    private bool IsTouchEnded(Touch touch)
    {
        return touch.phase == TouchPhase.Ended;
    }

    /// <summary>
    /// Returns the target, not the current camera position, with z set to 0.
    /// </summary>
    public Vector3 GetPosition()
    {
        return _targetPosition;
    }

    /// <summary>
    /// Applies _offset, then casts a ray backward along the camera forward onto the camera plane.
    /// If the camera looks along +Z, a target at (3,4,0) with the default offset becomes (3,3,0)
    /// and yields camera position (3,3). It returns false when the ray misses the plane.
    /// </summary>
    public bool GetPointOnCameraPlane(Vector3 targetPosition, out Vector2 cameraPosition)
    {
        targetPosition += _offset;
        float distance;
        var ray = new Ray(targetPosition, -_targetForward);
        if (_cameraPlane.Raycast(ray, out distance))
        {
            cameraPosition = ray.GetPoint(distance);

            return true;
        }
        else
        {
            cameraPosition = Vector2.zero;
            return false;
        }
    }

    /// <summary>
    /// True when any UI graphic lies under the point.
    /// </summary>
    private bool CheckUIRaycast(Vector2 screenPoint)
    {
        if (_graphicRaycaster == null)
        {
            return false;
        }

        _cashedPointerEventData.position = screenPoint;

        _cachedList.Clear();
        _graphicRaycaster.Raycast(_cashedPointerEventData, _cachedList);
        return _cachedList.Count > 0;
    }

    private void ClampTargetPosition()
    {
        if (_disableCameraConstraints)
        {
            return;
        }

        _targetPosition = _cameraConstraints.ClampTargetPosition(_targetPosition);
    }

    /// <summary>
    /// Shrinks the visible rect by the camera's half-extents so the whole view stays inside: rect
    /// (0,0,100,60), size 10 and aspect about 1.78 give extents (17.8,10) and limits at (17.8,10)
    /// with size (64.4,40).
    /// </summary>
    private void RecalculateCameraRectLimits()
    {
        Vector2 camVerExtents = new Vector2(MainCamera.orthographicSize * _ascpectRatio, MainCamera.orthographicSize);
        _currentCameraRectLimits = new Rect(cameraVisibleRect.position + camVerExtents,
            cameraVisibleRect.size - camVerExtents * 2);
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(1, 0, 0, 0.25f);
        Gizmos.DrawCube(cameraVisibleRect.center, cameraVisibleRect.size);
        Gizmos.DrawCube(_currentCameraRectLimits.center, _currentCameraRectLimits.size);
    }

    /// <summary>
    /// Equal priorities are accepted.
    /// </summary>
    private bool IsCommandValid(CommandPriority commandPriority)
    {
        return commandPriority >= MinCommandPriority;
    }

    /// <summary>
    /// Squared inverse distance ratio: fingers moving apart from 200 to 400 px give 0.25, so the
    /// size becomes a quarter of the baseline; a zero distance leaves the size unchanged.
    /// </summary>
    private float GetScaleFactor(float currentDistance)
    {
        if (_initialTouchDistance == 0 || currentDistance == 0)
        {
            return 1;
        }

        float factor = _initialTouchDistance / currentDistance;
        return factor * factor;
    }
}

/// <summary>
/// Keeps a target inside the polygon in _curentCameraVisiblePoly, returning inside points unchanged
/// and moving outside points to the nearest edge point.
/// </summary>
public class PolygonCameraConstraints : ICameraConstraints
{
    private CameraController _cameraController;
    private float _aspectRatio;

    private Vector2[] _curentCameraVisiblePoly = new Vector2[4];

    private Vector2[] _cameraVisiblePoly;
    private Vector2[] _cameraPolygonOffsets;

    private bool _testMode;

    public Vector2[] CurrentCameraVisiblePoly => _curentCameraVisiblePoly;

    public void Init(CameraController cameraController)
    {
    }

    public void Update()
    {
    }

    public Vector2 ClampTargetPosition(Vector2 position)
    {
        if (!IsPointInPolygon(position, _curentCameraVisiblePoly))
        {
            return GetNearestPointToPolygon(_curentCameraVisiblePoly, position);
        }

        return position;
    }

    /// <summary>
    /// Even-odd test: counts edges crossed by a horizontal ray from the point toward +X; an odd
    /// count means inside. The division runs only when the edge straddles y, so y1 never equals y2
    /// there.
    /// </summary>
    private bool IsPointInPolygon(Vector2 point, Vector2[] polygon)
    {
        var j = polygon.Length;
        int i = 0;
        bool oddNodes = false;

        float x = point.x, y = point.y;
        float x1, y1, x2, y2;

        // Starting from the last vertex makes the first edge the closing edge back to vertex 0.
        var p2 = polygon[j - 1];
        x2 = p2.x;
        y2 = p2.y;
        while (i < j)
        {
            x1 = x2;
            y1 = y2;

            p2 = polygon[i++];

            x2 = p2.x;
            y2 = p2.y;

            if (y2 > y != y1 > y && x - x2 < (y - y2) * (x1 - x2) / (y1 - y2))
            {
                oddNodes = !oddNodes;
            }
        }

        return oddNodes;
    }

    private struct PolyVertex
    {
        public Vector2 pos;
        public float distanceToCamera;
    }

    /// <summary>
    /// Projects the point onto every edge and keeps the closest result; during a drag it moves back
    /// toward the point by the tolerance, e.g. tolerance 1 and distance 4 give t = 0.25, leaving
    /// the target 1 unit outside the edge.
    /// </summary>
    private Vector2 GetNearestPointToPolygon(Vector2[] vertexes, Vector2 cameraPos)
    {
        var polyVertexes = new PolyVertex[vertexes.Length];
        Vector2 retValue = Vector2.zero;

        int i1, i2;
        for (int i = 0; i < vertexes.Length; ++i)
        {
            i1 = i;
            // The last vertex pairs with vertex 0 to close the polygon.
            i2 = i >= vertexes.Length - 1 ? 0 : i + 1;

            polyVertexes[i1].pos = GetClosestPointOnLineSegment(vertexes[i1], vertexes[i2], cameraPos);
            polyVertexes[i1].distanceToCamera = Vector2.Distance(cameraPos, polyVertexes[i].pos);
        }

        float finalDistance = float.MaxValue;
        for (int i = 0; i < polyVertexes.Length; ++i)
        {
            if (polyVertexes[i].distanceToCamera < finalDistance)
            {
                finalDistance = polyVertexes[i].distanceToCamera;
                retValue = polyVertexes[i].pos;
            }
        }

        if (!_testMode && _cameraController.Drag)
        {
            return Vector2.Lerp(retValue, cameraPos,
                Mathf.Clamp01(_cameraController.maxToleranceForCameraMovement / finalDistance));
        }
        else
        {
            return retValue;
        }
    }


    /// <summary>
    /// Projects P onto line AB as a fraction t of AB, clamping to A below 0 and to B above 1.
    /// </summary>
    private Vector2 GetClosestPointOnLineSegment(Vector2 A, Vector2 B, Vector2 P)
    {
        Vector2 AP = P - A; //Vector from A to P   
        Vector2 AB = B - A; //Vector from A to B  

        float magnitudeAB = AB.sqrMagnitude; //Magnitude of AB vector (it's length squared)     
        float ABAPproduct = Vector2.Dot(AP, AB); //The DOT product of a_to_p and a_to_b     
        float distance = ABAPproduct / magnitudeAB; //The normalized "distance" from a to your closest point  

        if (distance < 0) //Check if P projection is over vectorAB     
        {
            return A;
        }
        else if (distance > 1)
        {
            return B;
        }
        else
        {
            return A + AB * distance;
        }
    }
}

/// <summary>
/// Clamps the target to the visible rect shrunk by the view's half-extents, widened by the
/// tolerance while dragging.
/// </summary>
public class RectCameraConstraints : ICameraConstraints
{
    private CameraController _cameraController;
    private float _aspectRatio;
    private Rect _currentCameraRectLimits;

    public void Init(CameraController cameraController)
    {
        _cameraController = cameraController;
        // Aspect ratio is fixed at Init, so Update uses the screen shape from that moment.
        _aspectRatio = (float)Screen.width / (float)Screen.height;
    }

    public void Update()
    {
        Vector2 camVerExtents = new Vector2(_cameraController.MainCamera.orthographicSize * _aspectRatio,
            _cameraController.MainCamera.orthographicSize);
        _currentCameraRectLimits = new Rect(_cameraController.cameraVisibleRect.position + camVerExtents,
            _cameraController.cameraVisibleRect.size - camVerExtents * 2);
    }

    /// <summary>
    /// Example: limits x from 10 to 50 with tolerance 2 allow x from 8 to 52 while dragging and 10
    /// to 50 otherwise.
    /// </summary>
    public Vector2 ClampTargetPosition(Vector2 targetPosition)
    {
        if (_cameraController.Drag)
        {
            var x = Mathf.Clamp(targetPosition.x,
                _currentCameraRectLimits.xMin - _cameraController.maxToleranceForCameraMovement,
                _currentCameraRectLimits.xMax + _cameraController.maxToleranceForCameraMovement);

            var y = Mathf.Clamp(targetPosition.y,
                _currentCameraRectLimits.yMin - _cameraController.maxToleranceForCameraMovement,
                _currentCameraRectLimits.yMax + _cameraController.maxToleranceForCameraMovement);
            return new Vector2(x, y);
        }
        else
        {
            var x = Mathf.Clamp(targetPosition.x, _currentCameraRectLimits.xMin,
                _currentCameraRectLimits.xMax);

            var y = Mathf.Clamp(targetPosition.y, _currentCameraRectLimits.yMin,
                _currentCameraRectLimits.yMax);
            return new Vector2(x, y);
        }
    }
}
