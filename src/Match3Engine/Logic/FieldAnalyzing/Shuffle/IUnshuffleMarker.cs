namespace Match3Engine.Logic.FieldAnalyzing.Shuffle
{
	/// <summary>
	/// A marker the shuffle analyzer asks whether a move is still possible at a cell: Match(x, y)
	/// is true when the pattern it stands for can be made there. Like IHintMarker, it is an IMarker
	/// given its role.
	/// </summary>
	public interface IUnshuffleMarker : IMarker
	{
	}
}
