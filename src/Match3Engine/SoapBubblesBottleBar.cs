/*
 * Animates a liquid fill gauge. Set stores a target, and one coroutine moves _currentValue toward
 * it each frame. On each frame, the coroutine maps value/MaxValue through the curves to drive the
 * material's _Filled parameter and the position and scale of the top sprite.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine
{
	public class SoapBubblesBottleBar : MonoBehaviour
	{
		[SerializeField] private SpriteRenderer _luquidRenderer;
		[SerializeField] public AnimationCurve _luquidRendererCurve;
		[SerializeField] public SpriteRenderer _luquidTopRenderer;
		[SerializeField] public AnimationCurve _luquidScaleCurve;

		private float _currentValue;
		private bool _processing;

		private readonly string _filledParamName = "_Filled";

		public int MaxValue { get; set; }

		public int TargetValue { get; private set; }

		void Start()
		{
			CopyMaterial();
		}
		
		public void Reset()
		{
			_currentValue = 0f;
			TargetValue = 0;
			SetFilled(0f);
		}

		public void Set(int value)
		{
			// Values outside 0..MaxValue are ignored. A Set during a running animation only
			// changes the target, which the loop picks up.
			if (0 <= value && value <= MaxValue)
			{
				TargetValue = value;

				if (_currentValue != TargetValue && _processing == false)
				{
					StartCoroutine(ProccesRoutine());
				}
			}
		}

		IEnumerator ProccesRoutine()
		{
			_processing = true;

			OnProccessingStart();

			while (_currentValue != TargetValue)
			{
				// Moves 5 units per second, so going from 0 to 2 takes 0.4 seconds.
				_currentValue = Mathf.MoveTowards(_currentValue, TargetValue, Time.deltaTime * 5f);
			
				OnProccesing();

				yield return 0;
			}

			_processing = false;

			OnProccessingFinish();
		}

		void OnProccessingStart()
		{
		}

		void OnProccesing()
		{
			SetFilled(_currentValue / MaxValue);
		}

		void OnProccessingFinish()
		{
		}

		void SetFilled(float value)
		{
			float filledValue = _luquidRendererCurve.Evaluate(value);
			_luquidRenderer.material.SetFloat(_filledParamName, filledValue);

			// Bottom edge of the liquid sprite in local space. The top sprite then sits at that
			// edge plus the scaled height times the fill. With centre 0, height 2, scale 1 and
			// fill 0.5, that gives -1 + 1 = 0.
			float yLocalPos =
				_luquidRenderer.transform.localPosition.y - (_luquidRenderer.sprite.bounds.extents.y * _luquidRenderer.transform.localScale.y);
			float topRendererPos =
				yLocalPos + (_luquidRenderer.sprite.bounds.size.y * _luquidRenderer.transform.localScale.y) * filledValue;

			_luquidTopRenderer.transform.localPosition = new Vector3(
				_luquidTopRenderer.transform.localPosition.x,
				topRendererPos,
				_luquidTopRenderer.transform.localPosition.z);

			_luquidTopRenderer.transform.localScale = Vector3.one * _luquidScaleCurve.Evaluate(value);
		}

		void CopyMaterial()
		{
			// In Unity, reading Renderer.material gives this renderer its own material instance,
			// so _Filled changes stay on this gauge.
			_luquidRenderer.material = _luquidRenderer.material;
		}
	}
}
