/*
 * Sets the base movement and zoom flags from the arrow keys and the mouse wheel on every physics
 * step.
 */
using UnityEngine;

public class KeyboardInputController : BaseInputController
{
	private void FixedUpdate()
	{
		this.MovingDown = Input.GetKey(KeyCode.DownArrow);
		this.MovingUp = Input.GetKey(KeyCode.UpArrow);
		this.MovingRight = Input.GetKey(KeyCode.RightArrow);
		this.MovingLeft = Input.GetKey(KeyCode.LeftArrow);
		// A still wheel reads 0, which leaves both zoom flags false.
		this.ZoomIn = (Input.GetAxis("Mouse ScrollWheel") > 0f);
		this.ZoomOut = (Input.GetAxis("Mouse ScrollWheel") < 0f);
	}
}
