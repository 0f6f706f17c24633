/*
 * A chip that, when destroyed, gives the level logic a collect record with the
 * PlateChipCollectEffect prefab name and then destroys its GameObject.
 */
namespace Match3Engine
{
    public class PlateChip : Chip
    {
        public override void DestroyChip(bool notify = true)
        {
            LevelLogic logic = SessionAssistant.logic;
            var collect = new CollectItemData();
            collect.id = id;
            collect.item = transform;
            collect.bornPos = transform.position;
            collect.prefabName = "PlateChipCollectEffect";
            logic.Collect(collect);
            Destroy(gameObject);
        }
    }
}
