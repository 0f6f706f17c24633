/*
 * Serializable FUEWithAdditionalItemsStepData subclass that adds no fields or behaviour.
 */
using System;

namespace Match3Engine.NewFUE
{
	[Serializable]
	public class FUESimpleWithAdditionalItemsStepData : FUEWithAdditionalItemsStepData
	{
	}
}
