/*
 * Base component with empty virtual trigger enter and exit handlers for subclasses to override.
 */
using UnityEngine;

public class TriggeredObject : MonoBehaviour
{
	protected virtual void OnTriggerEnter(Collider other)
	{
	}

	protected virtual void OnTriggerExit(Collider other)
	{
	}
}
