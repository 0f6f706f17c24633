/*
 * On collection, reports item 1020 with its transform, position and fox effect prefab to the level
 * logic, then removes and destroys itself.
 */
namespace Match3Engine.Abilities
{
	public class HiddenAnimalFoxAbility : HiddenAnimalAbility
	{
		public override void Collect()
		{
		    SessionAssistant.logic.Collect(new CollectItemData()
		    {
                id = 1020,
                item = transform,
                bornPos = transform.position,
                prefabName = "HiddenAnimalCollectFoxEffect"
            });
		    base.Collect();
		}
	}
}
