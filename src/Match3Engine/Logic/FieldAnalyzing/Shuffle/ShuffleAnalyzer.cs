/*
 * Decides whether the field still has a move. At each cell the markers are tried in insertion
 * order. Unmovable is true only when no marker matches anywhere on the field, or at the one given
 * cell.
 */
using System.Collections.Generic;

namespace Match3Engine.Logic.FieldAnalyzing.Shuffle
{
	/// <summary>
	/// Class of the search combinations on the field.
	/// </summary>
	public class ShuffleAnalyzer
	{
		private List<IUnshuffleMarker> _markerlist;

		public ShuffleAnalyzer()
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

		public bool Unmovable(FieldAssistant fieldAssistant)
		{
			return !MatchField(fieldAssistant);
		}
		
		public bool Unmovable(int x, int y, FieldAssistant fieldAssistant)
		{
			return !MatchFieldPoint(x, y, fieldAssistant);
		}

		private bool MatchField(FieldAssistant fieldAssistant)
		{
			bool result = false;

			var w = fieldAssistant.field.width;
			var h = fieldAssistant.field.height;
			// Column-major scan that stops at the first cell where some marker matches.
			for(int x = 0; x < w && !result; x++)
			{
				for(var y = 0; y < h && !result; y++)
				{
					result = MatchFieldPoint(x, y, fieldAssistant);
				}
			}
			
			return result;
		}

		private bool MatchFieldPoint(int x, int y, FieldAssistant fieldAssistant)
		{
			bool result = false;
			// Stops at the first matching marker; with no markers, every cell reads as unmovable.
			for(int i = 0; i < _markerlist.Count && !result; result = _markerlist[i].Match(x, y, fieldAssistant), i++)
				;
			return result;
		}
	}
}
