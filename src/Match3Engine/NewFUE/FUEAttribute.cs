/*
 * Holds the string constants "Condition" and "Action" for use as shared names.
 */
namespace Match3Engine.NewFUE
{
	public class FUEAttribute
	{
		public const string CONDITION = "Condition";
		public const string ACTION = "Action";
	}
}
