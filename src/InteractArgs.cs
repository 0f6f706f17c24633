/*
 * Interaction payload that names the source object and can carry pointer event data.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InteractArgs
{
	public InteractArgs(GameObject source)
	{
		this.Source = source;
	}

	public GameObject Source { get; private set; }

	public PointerEventData PointerData { get; set; }
}
