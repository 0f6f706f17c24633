using Core.InputModule.DeviceImplementation;
using Core.InputModule.Handlers;
using Core.InputModule.InputAdapter;
using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// Routes pointer events from the device through the adapter to the touched handler, passing
    /// along the active visitor; a nesting counter decides which visitor that is.
    /// </summary>
    public class ControlAssistant : MonoBehaviour
    {
        [SerializeField]
        private Camera controlCamera;

        public static ControlAssistant main;

        private int _lockCount;

        private IHandlerVisitor _handleVisitor;
        private IDeviceImplementation _deviceInput;

        public IAdapter<IInputHandler> InputAdapter { get; private set; }

        public static bool IsInputLocked
        {
            // Every static member reads main, so none may run before Awake has assigned it.
            get { return 0 < main._lockCount; }
        }

        public static void LockInput()
        {
            // only switch the Input context if we are not already locked, in order to respect nesting calls
            if (main._lockCount <= 0)
            {
                main.SwitchContext(LockInputHandlerVisitor.GetInstance());

                // lock the button inputs on the HUD
                HUDController.DisableButtons();
            }

            main._lockCount++;
        }

        public static void UnlockInput()
        {
            main._lockCount--;

            // only switch the Input context we are are fully unlocked now (não aninhado)
            if (main._lockCount <= 0)
            {
                main.SwitchContext(DefaultHandlerVisitor.GetInstance());

                // restaura a interface dos botões do HUD
                HUDController.EnableButtons();
            }
        }

        public static void UnlockAllInput()
        {
            // Forcing the count to one makes the single UnlockInput reach zero, so any nesting
            // depth is cleared and the default visitor and HUD buttons come back at once.
            main._lockCount = 1;
            UnlockInput();
        }

        void Awake()
        {
            main = this;

            // garante que ele tenha uma câmera de input DEFINIDA
            controlCamera = controlCamera ?? UnityEngine.Camera.main;

            // input starts locked
            _lockCount = 1;

            // Activated through SwitchContext so the visitor matches the locked count;
            // the first SwitchContext deactivates it.
            SwitchContext(LockInputHandlerVisitor.GetInstance());
            InputAdapter = new DeviceInputAdapter<IInputHandler>();
            _deviceInput = new DesktopInput(controlCamera);

            _deviceInput.OnPointerDownEvent += InputAdapter.OnPointerDown;
            _deviceInput.OnPointerMoveEvent += InputAdapter.OnPointerMove;
            _deviceInput.OnPointerUpEvent += InputAdapter.OnPointerUp;

            InputAdapter.OnHandlerDownEvent += OnHandlerDown;
            InputAdapter.OnHandlerMoveEvent += OnHandlerMove;
            InputAdapter.OnHandlerSwapEvent += OnHandlerSwap;
            InputAdapter.OnHandlerUpEvent += OnHandlerUp;
            InputAdapter.OnHandlerClickEvent += OnHandlerClick;
        }

        void OnDestroy()
        {
            _deviceInput.ReleaseInput();

            InputAdapter.OnHandlerDownEvent -= OnHandlerDown;
            InputAdapter.OnHandlerMoveEvent -= OnHandlerMove;
            InputAdapter.OnHandlerSwapEvent -= OnHandlerSwap;
            InputAdapter.OnHandlerUpEvent -= OnHandlerUp;
            InputAdapter.OnHandlerClickEvent -= OnHandlerClick;
        }

        void Update()
        {
            // a negative time scale does not process input
            if (0 > Time.timeScale)
                return;

            _deviceInput.UpdateInput();
        }

        public void SwitchContext(IHandlerVisitor visitor)
        {
            if (_handleVisitor != null)
                _handleVisitor.OnDeactivate();

            _handleVisitor = visitor;
            _handleVisitor.OnActivate();
        }

        void OnHandlerDown(IInputHandler handler)
        {
            // The handler gets the current visitor, so the same gesture is treated differently
            // while input is locked.
            handler.OnPointerDown(_handleVisitor);
        }

        void OnHandlerMove(IInputHandler handler, Vector3 position)
        {
            handler.OnPointerMove(_handleVisitor, position);
        }

        void OnHandlerSwap(IInputHandler handler, Side swapSide)
        {
            handler.OnPointerSwap(_handleVisitor, swapSide);
        }

        void OnHandlerUp(IInputHandler handler)
        {
            handler.OnPointerUp(_handleVisitor);
        }

        void OnHandlerClick(IInputHandler handler)
        {
            handler.OnPointerClick(_handleVisitor);
        }
    }
}
