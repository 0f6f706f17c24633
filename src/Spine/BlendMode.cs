/*
 * Spine blend modes, with Normal first and so the default value.
 */
namespace Spine {
	public enum BlendMode {
		Normal,
		Additive,
		Multiply,
		Screen
	}
}
