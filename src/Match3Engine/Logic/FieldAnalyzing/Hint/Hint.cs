/*
 * Hint is a command whose Do shows a suggested move and whose Undo removes it. HintAnalyzer keeps
 * its markers sorted by ascending Priority. GetHint tries them from the highest priority down,
 * scanning the whole field with each marker until one returns a Hint.
 */
using System.Collections.Generic;
using Match3Engine.Core.Command;
using UnityEngine;

namespace Match3Engine.Logic.FieldAnalyzing.Hint
{
	public abstract class Hint : ICommand
	{
		#region ICommand implementation

		public abstract void Do();

		public abstract void Undo();
		
		#endregion
	}


	public class HintAnalyzer
	{
		private List<IHintMarker> _markerlist;

		public HintAnalyzer()
		{
			_markerlist = new List<IHintMarker>();
		}

		/// <summary>
		/// Inserts before the first marker with equal or higher priority. Adding A(5) and then B(5)
		/// gives [B, A], so among equal priorities the marker added earlier is tried first.
		/// </summary>
		public void AddMarker(IHintMarker marker)
		{
			var index = -1;
			for(int i = 0; i < _markerlist.Count && index < 0; i++)
				if(marker.Priority <= _markerlist[i].Priority)
					index = i;

			if(0 <= index)
			{
				_markerlist.Insert(index, marker);
			}else
			{
				_markerlist.Add(marker);
			}
		}
				
		public void RemoveMarker(IHintMarker marker)
		{
			_markerlist.Remove(marker);
		}

		public Hint GetHint(FieldAssistant fieldAssistant)
		{
			Hint result = null;
			
			var founded = false;
			// Walks from the end of the ascending list, so the highest priority goes first. The
			// result is null if no marker finds anything.
			for(int i = _markerlist.Count - 1; 0 <= i && !founded; i--)
			{
				result = MatchField(_markerlist[i], fieldAssistant);
				founded = result != null;
			}

			return result;
		}

		private Hint MatchField(IHintMarker marker, FieldAssistant fieldAssistant)
		{
			Hint result = null;
			
			var founded = false;

			var w = fieldAssistant.field.width;
			var h = fieldAssistant.field.height;
			// Column-major scan with x outer and y inner; the first cell that yields a hint wins.
			for(int x = 0; x < w && !founded; x++)
			{
				for(var y = 0; y < h && !founded; y++)
				{
					result = marker.GetHint(x, y, fieldAssistant);
					founded= result != null;
				}
			}
			
			return result;
		}
	}
}
