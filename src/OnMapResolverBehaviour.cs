/*
 * Resolver settings for the map: not a mismatch behaviour, auto-merge keeps local saves.
 */
using CyroNia.SafetyResolver;
public class OnMapResolverBehaviour : BaseResolverBehaviour
{
	public override bool IsMismatchBehaviour()
	{
		return false;
	}

	public override AutoMergeBehaviour GetAutoMergeBehaviour()
	{
		return AutoMergeBehaviour.KeepLocalSaves;
	}

	public override string GetDebugName()
	{
		return "OnMap";
	}
}
