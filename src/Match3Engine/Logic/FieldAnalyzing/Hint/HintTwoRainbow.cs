/*
 * Highlights the pair of rainbow chips built by TwoRainbowHC, and Do flashes both. Undo handles A
 * completely (idle animation, stop flashing, drop reference) before doing the same for B, so each
 * instance serves one Do/Undo cycle.
 */
using UnityEngine;

namespace Match3Engine.Logic.FieldAnalyzing.Hint
{
	public class HintTwoRainbow : Hint
	{
		Chip _rainbowA;
		Chip _rainbowB;
			
		public HintTwoRainbow(Chip rainbowA, Chip rainbowB)
		{
			_rainbowA = rainbowA;
			_rainbowB = rainbowB;
		}
		
		#region implemented abstract members of Match3Engine.Core.Command.ICommand
		
		public override void Do()
		{
			_rainbowA.Flashing(0);
			_rainbowB.Flashing(0);
		}
		
		#endregion
		
		#region implemented abstract members of Match3Engine.Core.Command.ICommand
		
		public override void Undo()
		{
			_rainbowA.animations.PlayIdleAnimation(_rainbowA.animController, true);
			_rainbowA.StopFlashing();
			_rainbowA = null;
			_rainbowB.animations.PlayIdleAnimation(_rainbowB.animController, true);
			_rainbowB.StopFlashing();
			_rainbowB = null;
		}
		
		#endregion
	}
}
