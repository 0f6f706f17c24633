/*
 * Empty FUEItem subclass that its attribute places in the "FUE" node group.
 */
using Assets.Scripts.Cutscene;

namespace Match3Engine.NewFUE
{
	[NodeGroup("FUE")]
	public class FUESettingsItem : FUEItem
	{
	}
}
