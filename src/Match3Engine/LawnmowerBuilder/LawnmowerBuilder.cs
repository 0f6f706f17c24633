/*
 * Empty SpriteComponent subclasses that tag each sprite part of a lawnmower by type.
 */
using UnityEngine;

namespace Match3Engine.LawnmowerBuilder
{
	public class Blade : SpriteComponent
	{
	}

	public class BladeOver : SpriteComponent
	{
	}

	public class Body : SpriteComponent
	{
	}

	public class Glass : SpriteComponent
	{
	}

	public class Rivet : SpriteComponent
	{
	}
}
