/*
 * Serializable record pairing one FUEMechanic with one LevelCondition, with no behaviour.
 */
using System;

namespace Match3Engine.NewFUE
{
	[Serializable]
	public class FUELevel
	{
		public FUEMechanic mechanic;
		public LevelCondition condition;
	}
}
