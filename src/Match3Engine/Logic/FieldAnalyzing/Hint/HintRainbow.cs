/*
 * Highlights one rainbow chip. Do starts its flashing, and Undo returns it to its idle animation,
 * stops the flashing and clears the reference, so each instance serves one Do/Undo cycle.
 */
using UnityEngine;

namespace Match3Engine.Logic.FieldAnalyzing.Hint
{
	public class HintRainbow : Hint
	{
		Chip _rainbow;
			
		public HintRainbow(Chip rainbow)
		{
			_rainbow = rainbow;
		}

		#region implemented abstract members of Match3Engine.Core.Command.ICommand
		public override void Do()
		{
			_rainbow.Flashing(0);
		}
		#endregion

		#region implemented abstract members of Match3Engine.Core.Command.ICommand
		public override void Undo()
		{
			_rainbow.animations.PlayIdleAnimation(_rainbow.animController, true);
			_rainbow.StopFlashing();
			_rainbow = null;
		}
		#endregion
	}
}
