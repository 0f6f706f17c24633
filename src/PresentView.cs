/*
 * Holds the UI references for one reward present and exposes three UnityEvents for its enabled,
 * disabled and default states; the context-menu methods let each event be fired by hand in the
 * editor.
 */
using TMPro;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class PresentView : MonoBehaviour
{
	public TextMeshProUGUI targetLevel;
	public GameObject tooltipPosition;
	public Button button;
	public Image image;

	[SerializeField] private Animation presentAnimation;

	public UnityEvent OnEnabled;
	public UnityEvent OnDisabled;
	public UnityEvent OnDefault;

	[ContextMenu("Invoke OnEnabled")]
	public void InvokeOnEnabled()
	{
		OnEnabled.Invoke();
	}

	[ContextMenu("Invoke OnDisabled")]
	public void InvokeOnDisabled()
	{
		OnDisabled.Invoke();
	}

	[ContextMenu("Invoke OnDefault")]
	public void InvokeOnDefault()
	{
		OnDefault.Invoke();
	}
}
