/*
 * Spawns a box prefab at a set position and, once the box reports completion, creates the named
 * character at the same spot. Start places the box and subscribes AddCharacter to the box's
 * OnComplete event. AddCharacter then pauses the character's AI, turns it to the direction, caches
 * it in storage and finishes the node. ForceFinish removes the subscription first, then creates
 * the character itself.
 */
using System;
using Assets.Scripts.Core;
using UnityEngine;

[Serializable, Assets.Scripts.Cutscene.NodeGroup("Character")]
public class AddCharacterWithBoxNode : Assets.Scripts.Cutscene.ActionNode {
	public string boxName;
	public string characterName;
    public int direction;

	public float positionx;
	public float positiony;
	public float positionUp;

	/// <summary>
	/// The editor's x and y fields map to the world X/Z plane and positionUp maps to height, so (3,
	/// 5, 1) gives world (3, 1, 5).
	/// </summary>
	public Vector3 characterPosition => new Vector3(positionx, positionUp, positiony);

	private SpawnBox spawnBox;

	public override void Start() {
		base.Start();
		AddBox();
	}

    public override void ForceFinish() {
		base.ForceFinish();
		// The handler is removed before the direct call so the box event cannot run AddCharacter
		// again after the forced path.
		if(spawnBox)
			spawnBox.OnComplete -= AddCharacter;
		AddCharacter();
    }

	private void AddBox() {
		var prefab = GameController.Instance.GetCharacterGameObject(boxName);
		var box = Instantiate(prefab);
		box.transform.position = characterPosition;
        
		// A direction of -1 keeps the prefab's own rotation and returns before the SpawnBox is
		// looked up or subscribed.
		if(direction == -1) {
			return;
		}

		box.transform.rotation = Quaternion.Euler(0, MovementController.GetAngleFromDirection(direction), 0);

		spawnBox = box.GetComponent<SpawnBox>();
		spawnBox.OnComplete += AddCharacter;
	}

	private void AddCharacter() {
		GameController.Instance.CreateCharacterInScene(characterName, characterPosition, Vector3.zero, true);
		var character = GameController.Instance.GetCharacterByName(characterName);

		if(character == null)
			return;

        var ai = character.CharacterAI;
        if(ai != null) {
            ai.Pause(true);
            character.MovementController.SetIgnoreWaypoints(true);
        }

        if(character.MovementController) {
			character.MovementController.SetDirectionImmediate(direction);
		}

		// The character is cached only after its AI and direction are set; Finish then ends the
		// node that the box event kept running.
		StorageController.Instance.AddCharactersInCache(character);

        Finish();
    }
}
