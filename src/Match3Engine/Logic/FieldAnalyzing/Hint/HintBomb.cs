/*
 * Highlights one bomb. Do starts its flashing, and Undo plays its idle animation, stops the
 * flashing and drops the reference, so each instance serves one Do/Undo cycle.
 */
using UnityEngine;

namespace Match3Engine.Logic.FieldAnalyzing.Hint
{
	public class HintBomb : Hint
	{
		Bomb _hintitem;
			
		public HintBomb(Bomb hintitem)
		{
			_hintitem = hintitem;
		}

		#region implemented abstract members of Match3Engine.Core.Command.ICommand
		public override void Do()
		{
			_hintitem.Flashing(0);
		}
		#endregion

		#region implemented abstract members of Match3Engine.Core.Command.ICommand
		public override void Undo()
		{
			_hintitem.animations.PlayIdleAnimation(_hintitem.animController, true);
			_hintitem.StopFlashing();
			_hintitem = null;
		}
		#endregion
	}
}
