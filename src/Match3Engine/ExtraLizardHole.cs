/*
 * Declares a LizardHole subtype that adds no members of its own.
 */
namespace Match3Engine
{
	public class ExtraLizardHole : LizardHole
	{
	}
}
