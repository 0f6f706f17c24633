/*
 * On collection, reports item 1034 with its transform, position and New Year fox effect prefab to
 * the level logic, then removes and destroys itself.
 */
namespace Match3Engine.Abilities
{
	public class HiddenAnimalNYFoxAbility : HiddenAnimalAbility
	{
		public override void Collect()
		{
		    SessionAssistant.logic.Collect(new CollectItemData()
		    {
                id = 1034,
                item = transform,
                bornPos = transform.position,
                prefabName = "HiddenAnimalCollectFoxNewYearEffect"
            });
		    base.Collect();
		}
	}
}
