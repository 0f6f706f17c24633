/*
 * Fades a full-screen RawImage in over a one-off snapshot of the camera, turns the live camera off
 * while the snapshot covers the screen, and turns it back on when fading out. Two reusable alpha
 * tweens carry the work: the fade-on tween renders the snapshot when it starts playing and
 * disables the camera when it ends, and the fade-off tween re-enables the camera when it starts
 * and hides the image and releases the texture when it ends. Each direction first completes the
 * other's running tween, and a counter raised by Disable blocks TurnOn.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BackOptimizer
{
    public class BackgroundOptimizer : MonoBehaviour
    {
        [SerializeField]
        private RawImage            image;
        [SerializeField]        
        private LayerMask           layerMask;
        [SerializeField]        
        private float               duration;
        [Tooltip("The precision of the render texture's depth buffer in bits (0, 16, 24/32 are supported).")]        
        [SerializeField]        
        private int                 depthBuffer;
        [SerializeField]        
        private RenderTextureReadWrite readWrite;
        [Space]
        [SerializeField]
        private bool                disableCameraIfEditor;        

        [Header("RenderTexture")]        
        [SerializeField]        
        private float               sizeRatio = 1;
        [SerializeField]        
        private RenderTextureFormat format = RenderTextureFormat.RGB565;
        [SerializeField]        
        private int                 antiAliasing = 1;

        protected RenderTexture     renderTexture;
        /// <summary>
        /// Count of Disable calls not yet matched by Enable; TurnOn returns while it is above zero,
        /// e.g. two Disable calls and one Enable still leave 1.
        /// </summary>
        protected int               disabled;
        protected Tween             fadeOn;
        protected Tween             fadeOff;


        public static BackgroundOptimizer instance;

        protected Camera            camera;
        /// <summary>
        /// Falls back to the platform's default format when the configured one is unsupported, so
        /// GetTemporary is never asked for an unusable format.
        /// </summary>
        protected RenderTextureFormat Format { get { return SystemInfo.SupportsRenderTextureFormat(format) ? format : RenderTextureFormat.Default; }}

        protected virtual void Awake()
        {
            instance = this;
            // Size follows the screen at Awake scaled by sizeRatio, e.g. 1920x1080 with 0.5 gives
            // 960x540.
            var width = Mathf.RoundToInt(Screen.width * sizeRatio);
            var height = Mathf.RoundToInt(Screen.height * sizeRatio);

            renderTexture = RenderTexture.GetTemporary(width, height, depthBuffer, Format, readWrite, antiAliasing);

            image.texture = renderTexture;
            image.enabled = false;
        }

        public void TurnOn(bool complete = false)
        {
            if (disabled > 0)
            {
                return;
            }

            // Finishing a running fade-off keeps both tweens from driving the alpha at once;
            // complete decides whether its end callback (hide image, release texture) also runs.
            if (fadeOff != null && fadeOff.IsPlaying())
            {
                fadeOff.Complete(complete);
            }
            
            // Built once, then reused: a finished tween is restarted from the beginning, and one
            // already playing is left alone.
            if (fadeOn == null)
            {
                fadeOn = GetFadeOn();
                fadeOn.Play();
            }
            else if (fadeOn.IsPlaying() == false)
            {
                fadeOn.Restart(true);
            }

        }

        public void TurnOff(bool complete = false)
        {
            if (fadeOn != null && fadeOn.IsPlaying())
            {
                fadeOn.Complete(complete);
            }

            if (fadeOff == null)
            {
                fadeOff = GetFadeOff();
                fadeOff.Play();
            }
            else if (fadeOff.IsPlaying() == false)
            {
                fadeOff.Restart(true);
            }
        }

        private Tween GetFadeOn()
        {
            // The snapshot is taken when playback starts, so the image does not fade in over an
            // empty texture.
            var fadeOn = DOTween.ToAlpha(() => image.color, x => image.color = x, 1, duration);
            fadeOn.OnPlay(() =>
            {
                image.enabled = true;
                Render();
            });
            fadeOn.OnComplete(OnFadeOnEnd);
            // Without this DOTween would kill the tween on completion and the later Restart calls
            // would have nothing to restart.
            fadeOn.SetAutoKill(false);
            return fadeOn;
        }

        private Tween GetFadeOff()
        {
            var fadeOff = DOTween.ToAlpha(() => image.color, x => image.color = x, 0, duration);
            fadeOff.OnPlay(() =>
            {
                // The camera comes back before the image fades, so the live scene is drawn again
                // underneath as the snapshot disappears.
                if (MainCamera != null)
                {
                    MainCamera.enabled = true;
                }
            });
            fadeOff.OnComplete(OnFadeOffEnd);
            fadeOff.SetAutoKill(false);
            return fadeOff;
        }

        private void Render()
        {
            if (MainCamera == null)
            {
                return;
            }

            // Renders one frame of only the layerMask layers into the texture, then restores the
            // camera's own mask and target so its normal rendering is unchanged.
            MainCamera.targetTexture    = renderTexture;
            var mask                    = MainCamera.cullingMask;            
            MainCamera.cullingMask      = layerMask;
            MainCamera.Render();
            MainCamera.cullingMask      = mask;
            MainCamera.targetTexture    = null;
        }

        private void TurnCameraOff()
        {
            if (MainCamera == null)
            {
                return;
            }
            
            MainCamera.enabled = false;
        }

        /// <summary>
        /// Once the snapshot is fully opaque the live camera is no longer drawn, which is where
        /// rendering is saved.
        /// </summary>
        private void OnFadeOnEnd()
        {
            TurnCameraOff();
        }

        private void OnFadeOffEnd()
        {
            image.enabled = false;
            
            if (renderTexture != null)
            {
                renderTexture.Release();
            }
        }        

        private void OnDestroy()
        {
            if (renderTexture != null)
            {
                renderTexture.Release();
            }
        }

        /// <summary>
        /// Cached lazily; Unity's null check treats a destroyed camera as null, so it is then
        /// fetched again through GetCamera.
        /// </summary>
        protected Camera MainCamera
        {
            get
            {
                if (camera == null)
                {
                    camera = GetCamera();
                }
                return camera;
            }
        }

        protected virtual Camera GetCamera()
        {
            return Camera.main;
        }

        public void ForceTurnOff()
        {
            TurnOff(true);
        }

        public void ForceTurnOn()
        {
            TurnOn(true);
        }

        /// <summary>
        /// Forces the image off with callbacks before raising the counter, so nothing stays faded
        /// in while disabled.
        /// </summary>
        public void Disable()
        {
            ForceTurnOff();
            disabled++;
        }

        public void Enable()
        {
            disabled--;
        }
    }
}
