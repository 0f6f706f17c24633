/*
 * Abstract component holding direction and zoom flags that subclasses set from input and other
 * code reads.
 */
using UnityEngine;

public abstract class BaseInputController : MonoBehaviour
{
	public bool MovingUp;

	public bool MovingDown;

	public bool MovingRight;

	public bool MovingLeft;

	public bool ZoomIn;

	public bool ZoomOut;
}
