/*
 * Turns a Toggle's bool change on the same GameObject into two separate UnityEvents, one for on
 * and one for off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ToggleEvents : MonoBehaviour
{
	[SerializeField]
	private UnityEvent _onToggleOn;
	[SerializeField]
	private UnityEvent _onToggleOff;

	private void Awake()
	{
		Toggle toggle = (Toggle)GetComponent(typeof(Toggle));
		toggle.onValueChanged.AddListener(OnValueChanged);
		// The handler fires once with the toggle's current state, so the matching event also runs
		// at startup and not only on later changes.
		OnValueChanged(toggle.isOn);
	}

	private void OnValueChanged(bool value)
	{
		if (value) _onToggleOn.Invoke();
		else _onToggleOff.Invoke();
	}
}
