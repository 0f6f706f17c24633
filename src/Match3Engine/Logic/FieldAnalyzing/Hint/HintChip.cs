/*
 * Highlights the chips of a found pattern: Do starts flashing on each one and Undo stops it. Undo
 * then clears the same list object that was passed to the constructor, which empties it for any
 * other holder, and drops the reference.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.Logic.FieldAnalyzing.Hint
{
	public class HintChip : Hint
	{
		List<Chip> _hintlist;
			
		public HintChip(List<Chip> hintlist)
		{
			_hintlist = hintlist;
		}

		#region implemented abstract members of Match3Engine.Core.Command.ICommand

		public override void Do()
		{
			for(int i = 0; i < _hintlist.Count; i++)
				_hintlist[i].Flashing(0);
		}
		
		#endregion
		
		#region implemented abstract members of Match3Engine.Core.Command.ICommand
		
		public override void Undo()
		{
			for(int i = 0; i < _hintlist.Count; i++)
				_hintlist[i].StopFlashing();

			_hintlist.Clear();
			_hintlist = null;
		}
		
		#endregion
	}
}
