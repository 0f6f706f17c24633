/*
 * Interaction arguments that also carry how long the click took.
 */
using UnityEngine;

public class InteractClickArgs : InteractArgs
{
	public InteractClickArgs(GameObject source) : base(source)
	{
	}

	public float ClickDuration { get; set; }
}
