/*
 * Moves a UI panel with the device gyroscope to make a parallax effect. Awake copies the parallax
 * settings from the game controller. OnEnable turns the gyro on only when both the global and the
 * user flags are set, and it subscribes to changes of the user flag. OnDisable turns the gyro off
 * and unsubscribes. Each frame, Update adds the rotation rate into a clamped target and eases the
 * panel toward curve values of that target.
 */
using System;
using UnityEngine;

public class ParallaxEffect : MonoBehaviour
{
	[SerializeField]
	private RectTransform _panelRectTransform;

	[SerializeField]
	[Range(-100f, 100f)]
	private float _gravityX;

	[SerializeField]
	[Range(-100f, 100f)]
	private float _gravityY;

	private Vector3 _targetRotation;

	[SerializeField]
	private TMPro.TMP_Text _gravity;

	[SerializeField]
	private TMPro.TMP_Text _attitude;

	[SerializeField]
	private TMPro.TMP_Text _accelertion;

	[SerializeField]
	private TMPro.TMP_Text _enabled;

	[SerializeField]
	private TMPro.TMP_Text _quaternion;

	private Quaternion _previousQuaternion;

	[SerializeField]
	private TMPro.TMP_Text _attitudeEulerAngles;

	[SerializeField]
	private TMPro.TMP_Text _rotationRateUnbiased;

	[SerializeField]
	private TMPro.TMP_Text _targetRotationText;

	private bool _isParallaxEnabled;

	private float _lerpCoefficient;

	private float _rotationMultiplier;

	private AnimationCurve _curve;


	/// <summary>
	/// The flag and the numbers are copied once here, so only the user flag is followed live,
	/// through the event.
	/// </summary>
	private void Awake()
	{
		_isParallaxEnabled = MonoSingleton<GameController>.Instance.GameSettings.parallaxSettings.IsParallaxEnabled;
		_lerpCoefficient = MonoSingleton<GameController>.Instance.GameSettings.parallaxSettings.lerpСoefficient;
		_rotationMultiplier = MonoSingleton<GameController>.Instance.GameSettings.parallaxSettings.rotationMultiplier;
		_curve = MonoSingleton<GameController>.Instance.GameSettings.parallaxSettings.curve;
	}

	private void GyroModifyCamera()
	{
		// With the gyro off the panel stays wherever it last was.
		if (!Input.gyro.enabled)
		{
			return;
		}
		// Adds the unbiased rotation rate, scaled by frame time and the multiplier. The clamp then
		// keeps each axis in -1..1; for example, x at 0.9 plus a step of 0.3 stays at 1.
		_targetRotation += Input.gyro.rotationRateUnbiased * Time.deltaTime * _rotationMultiplier;
		_targetRotation = new Vector3(Mathf.Clamp(_targetRotation.x, -1f, 1f), Mathf.Clamp(_targetRotation.y, -1f, 1f), Mathf.Clamp(_targetRotation.z, -1f, 1f));
		// The y rotation moves both horizontal offsets by the same amount, so the panel shifts
		// without resizing, and the x rotation moves localPosition.y. A lerp coefficient of 0.1
		// closes 10% of the gap each frame.
		_panelRectTransform.offsetMin = Vector2.Lerp(_panelRectTransform.offsetMin, new Vector2(_curve.Evaluate(_targetRotation.y), _panelRectTransform.offsetMin.y), _lerpCoefficient);
		_panelRectTransform.offsetMax = Vector2.Lerp(_panelRectTransform.offsetMax, new Vector2(_curve.Evaluate(_targetRotation.y), _panelRectTransform.offsetMax.y), _lerpCoefficient);
		_panelRectTransform.localPosition = Vector3.Lerp(_panelRectTransform.localPosition, new Vector2(_panelRectTransform.localPosition.x, _curve.Evaluate(_targetRotation.x)), _lerpCoefficient);
	}

	private void EmulateInEditor()
	{
		_panelRectTransform.offsetMin = new Vector2(_gravityX, _panelRectTransform.offsetMin.y);
		_panelRectTransform.offsetMax = new Vector2(_gravityX, _panelRectTransform.offsetMax.y);
		_panelRectTransform.localPosition = new Vector2(_panelRectTransform.localPosition.x, _gravityY);
	}

	public void OnEnable()
	{
		Input.gyro.enabled = _isParallaxEnabled && MonoSingleton<GameController>.Instance.GameSettings.parallaxSettings.IsUserParallaxEnabled;
		MonoSingleton<GameController>.Instance.GameSettings.parallaxSettings.UserParallaxStatusChanged += OnStatusChanged;
	}

	public void OnStatusChanged(bool value)
	{
		Input.gyro.enabled = _isParallaxEnabled && value;
	}

	public void OnDisable()
	{
		Input.gyro.enabled = false;
		if (MonoSingleton<GameController>.HasInstance)
		{
			MonoSingleton<GameController>.Instance.GameSettings.parallaxSettings.UserParallaxStatusChanged -= OnStatusChanged;
		}
	}

	public void Update()
	{
		GyroModifyCamera();
	}
}
