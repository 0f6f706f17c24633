/*
 * Interaction arguments that also carry how long the press has lasted.
 */
using UnityEngine;

public class InteractPressArgs : InteractArgs
{
	public InteractPressArgs(GameObject source) : base(source)
	{
	}

	public float PressDuration { get; set; }
}
