/*
 * Highlights one SwapRocket. Do starts its flashing, and Undo plays its idle animation, stops the
 * flashing and drops the reference, so each instance serves a single Do/Undo cycle.
 */
using UnityEngine;

namespace Match3Engine.Logic.FieldAnalyzing.Hint
{
	public class HintSwapRocket : Hint
	{
		SwapRocket _hintitem;
			
		public HintSwapRocket(SwapRocket hintitem)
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
