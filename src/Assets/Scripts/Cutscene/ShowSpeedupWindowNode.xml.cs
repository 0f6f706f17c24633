/*
 * An ActionNode subclass that declares no members of its own.
 */
namespace Assets.Scripts.Cutscene
{
	using System.Xml.Serialization;
	using UnityEngine;

	public class ShowSpeedupWindowNode : ActionNode
	{
	}
}
