/*
 * On collection, reports item 1021 with its transform, position and racoon effect prefab to the
 * level logic, then removes and destroys itself.
 */
namespace Match3Engine.Abilities
{
	public class HiddenAnimalRacoonAbility : HiddenAnimalAbility
	{
		public override void Collect()
		{
		    SessionAssistant.logic.Collect(new CollectItemData()
		    {
                id = 1021,
                item = transform,
                bornPos = transform.position,
                prefabName = "HiddenAnimalCollectRacoonEffect"
            });
		    base.Collect();
		}
	}
}
