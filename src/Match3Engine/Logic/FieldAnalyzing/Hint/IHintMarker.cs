/*
 * A marker usable by HintAnalyzer: Priority sets its place in the order, and GetHint returns a
 * Hint for a cell or null.
 */
using Match3Engine.Logic.FieldAnalyzing.Common;

namespace Match3Engine.Logic.FieldAnalyzing.Hint
{
	public interface IHintMarker: IMarker
	{
		int Priority { get; }
		
		Hint GetHint(int x, int y, FieldAssistant fieldAssistant);
	}                 
}
