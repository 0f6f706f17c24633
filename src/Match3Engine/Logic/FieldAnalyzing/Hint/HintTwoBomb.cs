/*
 * Highlights the pair of bombs built by TwoBombsHC, and Do flashes both. Undo first returns both
 * bombs to their idle animation, then stops the flashing on B before A, then drops both
 * references, so each instance serves one Do/Undo cycle.
 */
using UnityEngine;

namespace Match3Engine.Logic.FieldAnalyzing.Hint
{
	public class HintTwoBomb : Hint
	{
		Bomb _hintitemA;
		Bomb _hintitemB;
			
		public HintTwoBomb(Bomb hintitemA, Bomb hintitemB)
		{
			_hintitemA = hintitemA;
			_hintitemB = hintitemB;
		}

		#region implemented abstract members of Match3Engine.Core.Command.ICommand

		public override void Do()
		{
			_hintitemA.Flashing(0);
			_hintitemB.Flashing(0);
		}
		
		#endregion
		
		#region implemented abstract members of Match3Engine.Core.Command.ICommand
		
		public override void Undo()
		{
			_hintitemA.animations.PlayIdleAnimation(_hintitemA.animController, true);
			_hintitemB.animations.PlayIdleAnimation(_hintitemB.animController, true);
			_hintitemB.StopFlashing();
			_hintitemA.StopFlashing();
			_hintitemA = null;
			_hintitemB = null;
		}
		#endregion
	}
}
