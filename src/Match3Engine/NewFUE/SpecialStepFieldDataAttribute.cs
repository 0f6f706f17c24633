/*
 * Empty Unity PropertyAttribute subclass that marks fields but carries no data.
 */
using UnityEngine;

namespace Match3Engine.NewFUE
{
	public class SpecialStepFieldDataAttribute : PropertyAttribute
	{
	}
}
