/*
 * Holds a fragment's width and height and derives a type code that ignores orientation.
 */
using UnityEngine;

public struct FragmentSize
{
	public int Width { get; set; }

	public int Height { get; set; }

	public int FragmentType
	{
		get
		{
			// Example: 2x3 and 3x2 both give 100*5 + 1 = 501.
			return 100 * (this.Width + this.Height) + Mathf.Abs(this.Width - this.Height);
		}
	}
}
