using System.Collections;
using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// The camera that looks at the board. InitField frames the board and keeps it out of view;
    /// ShowField slides the view onto the board and HideField slides it away. IsFieldShown is true
    /// only while the board is fully in view: the match search, shuffle and hints wait for it.
    /// </summary>
    public class FieldCamera : MonoSingleton<FieldCamera>
    {
        [SerializeField] private Camera _camera;
        [SerializeField] private float _showDuration = 0.5f;
        /// <summary>
        /// How far to the side of the board the view rests while the board is hidden.
        /// </summary>
        [SerializeField] private float _hiddenOffset = 20f;
        /// <summary>
        /// Space kept around the board, in slots.
        /// </summary>
        [SerializeField] private float _margin = 1f;

        private Coroutine _moving;

        public bool IsFieldShown { get; private set; }

        public Camera Camera
        {
            get
            {
                if (!_camera)
                {
                    _camera = GetComponent<Camera>();
                }
                if (!_camera)
                {
                    _camera = Camera.main;
                }
                return _camera;
            }
        }

        public static Vector3 WorldToScreenPoint(Vector3 position)
        {
            return Instance.Camera.WorldToScreenPoint(position);
        }

        public static Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return Instance.Camera.ScreenToWorldPoint(position);
        }

        /// <summary>
        /// Sizes the view to the board of the current level and moves it aside, ready for
        /// ShowField.
        /// </summary>
        public void InitField()
        {
            StopMoving();
            IsFieldShown = false;

            Camera cam = Camera;
            FieldAssistant field = FieldAssistant.main;
            if (cam && field && field.field != null)
            {
                float boardWidth = (field.field.width + _margin) * field.slotOffset;
                float boardHeight = (field.field.height + _margin) * field.slotOffset;
                float aspect = cam.aspect > 0f ? cam.aspect : 1f;
                cam.orthographicSize = Mathf.Max(boardHeight, boardWidth / aspect) * 0.5f;
            }

            SetViewOffset(_hiddenOffset);
        }

        public void ShowField()
        {
            StopMoving();
            _moving = StartCoroutine(ShowFieldRoutine());
        }

        public void HideField()
        {
            StopMoving();
            _moving = StartCoroutine(HideFieldRoutine(_showDuration));
        }

        public IEnumerator ShowFieldRoutine()
        {
            yield return MoveView(0f, _showDuration);
            IsFieldShown = true;
            _moving = null;
        }

        /// <summary>
        /// The board counts as hidden from the first frame of the slide.
        /// </summary>
        public IEnumerator HideFieldRoutine(float duration)
        {
            IsFieldShown = false;
            yield return MoveView(_hiddenOffset, duration);
            _moving = null;
        }

        private IEnumerator MoveView(float targetOffset, float duration)
        {
            float start = GetViewOffset();
            float time = 0f;
            while (time < duration)
            {
                SetViewOffset(Mathf.Lerp(start, targetOffset, time / duration));
                time += Time.deltaTime;
                yield return null;
            }
            SetViewOffset(targetOffset);
        }

        /// <summary>
        /// The view is moved through the camera's transform (this object's when it has no camera).
        /// </summary>
        private Transform View
        {
            get { return Camera ? Camera.transform : transform; }
        }

        private float GetViewOffset()
        {
            Vector3 centre = FieldAssistant.main ? FieldAssistant.main.transform.position : Vector3.zero;
            return View.position.x - centre.x;
        }

        private void SetViewOffset(float offset)
        {
            Vector3 centre = FieldAssistant.main ? FieldAssistant.main.transform.position : Vector3.zero;
            Transform view = View;
            Vector3 position = view.position;
            position.x = centre.x + offset;
            position.y = centre.y;
            view.position = position;
        }

        private void StopMoving()
        {
            if (_moving != null)
            {
                StopCoroutine(_moving);
                _moving = null;
            }
        }
    }
}
