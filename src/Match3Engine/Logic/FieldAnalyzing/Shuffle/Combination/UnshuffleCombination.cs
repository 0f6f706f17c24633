/*
 * Groups shuffle markers so that several maps act as one. The constructor is protected, so
 * subclasses fill the list.
 */
using System.Collections.Generic;

namespace Match3Engine.Logic.FieldAnalyzing.Shuffle.Combination
{
	public class UnshuffleCombination : IUnshuffleMarker
	{
		private List<IUnshuffleMarker> _markerlist;

		protected UnshuffleCombination()
		{
			_markerlist = new List<IUnshuffleMarker>();
		}

		public void AddMarker(IUnshuffleMarker marker)
		{
			_markerlist.Add(marker);
		}
				
		public void RemoveMarker(IUnshuffleMarker marker)
		{
			_markerlist.Remove(marker);
		}

		public bool Match(int x, int y, FieldAssistant fieldAssistant)
		{
			bool result = false;

			// The assignment sits in the increment clause, so each step evaluates marker i and the
			// condition then stops on true. The markers run in the order they were added, and an
			// empty list returns false.
			for(int i = 0; i < _markerlist.Count && !result; result = _markerlist[i].Match(x, y, fieldAssistant), i++);

			return result;
		}
	}
}
