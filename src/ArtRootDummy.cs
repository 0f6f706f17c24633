/*
 * Art root that reports the "Default" layer and order 20 and ignores every setter and fade.
 */
using UnityEngine;
using Match3Engine.Core;

public class ArtRootDummy : ArtRootComponent
{
	public override string GetLayer ()
	{
		return "Default";
	}

	public override void SetLayer ( string layer )
	{
		// do nothing
	}

	public override int GetOrderLayer()
	{
		return 20;
	}

	public override void SetOrderLayer ( int layer )
	{
		// do nothing
	}

	public override void Fade ( Color color, float duration, float delay )
	{
		// do nothing
	}
}
