/*
 * Empty subclass of AdditionalItem that adds no members of its own.
 */
namespace Match3Engine.NewFUE
{
	public class AdditionalHandItem : AdditionalItem
	{
	}
}
