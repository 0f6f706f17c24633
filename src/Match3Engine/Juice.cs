/*
 * Collectible chip component that is not matched, destroyed or replaced like a normal chip. Once
 * it rests on a slot with a collector, it is handed to the level logic and then removed. The
 * matching property keeps SessionAssistant.main.matching counting each juice that is
 * mid-collection.
 */
using UnityEngine;
using System.Collections;

namespace Match3Engine
{
public class Juice : Collectible {

	public SpriteRenderer Sr;
	public Sprite[] sprites;

	private Chip chip;
	public bool matching{

		get{

            return _matching;
		}
		// Changes the shared counter only on a real transition, so setting the same value again
		// cannot unbalance it.
		set{
            if (value != _matching)
            {
                _matching = value;
                chip.matching = _matching;
                if (_matching)
                {
                    SessionAssistant.main.matching++;
                }
                else
                {
                    SessionAssistant.main.matching--;
                }
            }
		}
	}
    private bool _matching;
	
    private bool _doubleCollectBlock = false;


	void Awake () {

		if(!Sr){Sr = GetComponentInChildren<SpriteRenderer>();}

		chip = GetComponent<Chip>();
		chip.LockDestroy = true;
		chip.LockMatch = true;
		chip.LockReplace = true;
		chip.chipType = Chip.ChipType.Juice;
		chip.bonus = Chip.BonusType.Bonus;

		cId = chip.id;
		FieldAssistant.main.CacheItem(this);
	}

	void OnDestroy()
	{
		// Removes this juice from the shared counter if it is destroyed mid-collection.
		matching = false;
		FieldAssistant.main.RemoveCachedItem(this);
	}
	
	void Update () {
		
		// Starts collection only when the chip sits exactly on its slot's position and is not
		// swapping, its slot has a collector, gravity is allowed and no collection has started
		// yet.
		if(!chip.LockGravity && chip.parentSlot && transform.position == chip.parentSlot.transform.position && !chip.swappingAnim && chip.parentSlot.slot && chip.parentSlot.slot.GetCollector() && SessionAssistant.main.CanIGravity() && !_doubleCollectBlock) {
			StartCoroutine(CollectChipFunction(0.1f));
		}
	}

	public override Chip GetChip()
	{
		return chip;
	}

	public void DestroyChipFunction(bool notify) {
		chip.destroing = false;
	}

	IEnumerator CollectChipFunction(float delay) {
		matching = true;
		// Goes from false to true here and nothing resets it, so this instance starts collection
		// at most once, even when Collect fails.
		_doubleCollectBlock = !_doubleCollectBlock;
		yield return new WaitForSeconds(delay);

		LevelLogic logic = SessionAssistant.logic;

		CollectItemData itemData = new CollectItemData();
    	itemData.id = cId;
		itemData.item = this.transform;
		itemData.bornPos = this.transform.position;
    	itemData.upScale = 1.0f;
		itemData.prefabName = "MushroomCollectEffect";

    	bool result = logic.Collect(itemData);

        if (result)
        {
            AudioAssistant.Shot("JamBottom");
            matching = false;
            chip.ParentRemove();
            Destroy(gameObject);
            yield break;
        }
        Debug.Log("<color=red>Error - Not Collect Juice!</color>");
		matching = false;
	}
}
}
