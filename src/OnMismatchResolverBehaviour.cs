/*
 * Resolver settings for a save mismatch: flagged as a mismatch behaviour with auto-merge disabled,
 * reporting its own resolving status and supplying localization keys for the title and description
 * text.
 */
using CyroNia.SafetyResolver;
public class OnMismatchResolverBehaviour : BaseResolverBehaviour
{
	public override bool IsMismatchBehaviour()
	{
		return true;
	}

	public override AutoMergeBehaviour GetAutoMergeBehaviour()
	{
		return AutoMergeBehaviour.Disabled;
	}

	public override ResolveStatus GetResolvingStatus()
	{
		return ResolveStatus.ResolvingSavesOnMismatch;
	}

	public override string GetDebugName()
	{
		return "OnMismatch";
	}

	public override string GetTitleTextKey()
	{
		return "SavesResolver.TitleMismatch";
	}

	public override string GetDescTextKey()
	{
		return "SavesResolver.DescMismatch";
	}
}
