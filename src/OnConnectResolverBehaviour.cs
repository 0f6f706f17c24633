/*
 * Resolver settings used when the internet becomes available: it counts as a mismatch behaviour,
 * auto-merges by keeping local saves, and reports its own resolving status.
 */
using CyroNia.SafetyResolver;
public class OnConnectResolverBehaviour : BaseResolverBehaviour
{
	public override bool IsMismatchBehaviour()
	{
		return true;
	}

	public override AutoMergeBehaviour GetAutoMergeBehaviour()
	{
		return AutoMergeBehaviour.KeepLocalSaves;
	}

	public override string GetDebugName()
	{
		return "OnInternetBecameAvailable";
	}

	public override ResolveStatus GetResolvingStatus()
	{
		return ResolveStatus.ResolvingSavesOnInternetBecameAvailable;
	}
}
