/*
 * Moves a list of character snapshots between the save and the live game through GameController.
 * LoadAllCharacters rebuilds the list from every non-null live character. Update refreshes the
 * existing entries in place by name. Apply spawns only those saved characters that have no live
 * counterpart. UpdateSaveCharacterByGameCharacter is the one copy routine both capture paths use.
 */
using CharacterSystem;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CharacterData : BaseData
{
    [System.Serializable]
    public class SCharacter
    {
        public string CharacterName;
        public bool IdleEnabled;
        public Vector3 Position;
        /// <summary>
        /// Only the Y rotation is kept, truncated to an int (90.7 becomes 90), and Apply rebuilds
        /// the rotation as (0, r, 0).
        /// </summary>
        public int r;
        public string skin;
    }

    public List<SCharacter> сharacters = new List<SCharacter>();

    public override void Update()
    {
        // No entries are added or removed here, so live characters that are not yet in the list
        // are captured only by LoadAllCharacters.
        for (int i = 0; i < сharacters.Count; i++)
        {
            SCharacter character = сharacters[i];
            BaseCharacter gameCharacter = MonoSingleton<GameController>.Instance.GetCharacterByName(character.CharacterName);

            UpdateSaveCharacterByGameCharacter(character, gameCharacter);
        }
    }

    public void UpdateSaveCharacterByGameCharacter(SCharacter saveCharacter, BaseCharacter gameCharacter)
    {
        // A missing game character leaves the saved entry untouched, so it keeps its last captured
        // state.
        if (gameCharacter == null)
		{
			return;
		}

		saveCharacter.Position = gameCharacter.GetPosition();
        saveCharacter.r        = (int) gameCharacter.GetRotation().y;

        saveCharacter.IdleEnabled  = gameCharacter.CharacterAI != null && gameCharacter.CharacterAI.IsEnabled;    
        saveCharacter.CharacterName = gameCharacter.characterName;
        saveCharacter.skin =  gameCharacter.skinManager.currentSkin;
    }

    public void LoadAllCharacters()
    {
        // The list is cleared first so entries for characters no longer present in the game are
        // dropped.
        сharacters.Clear();
        Dictionary<string, BaseCharacter> characters = MonoSingleton<GameController>.Instance.GetAllCharacters();

        foreach (KeyValuePair<string, BaseCharacter> pair in characters)
        {
            if (pair.Value == null)
            {
                continue;
            }
            SCharacter character = new SCharacter();
            UpdateSaveCharacterByGameCharacter(character, pair.Value);
            сharacters.Add(character);
        }
    }

    public override void Apply()
    {
        Dictionary<string, BaseCharacter> characters = MonoSingleton<GameController>.Instance.GetAllCharacters();
    
        for (int i = сharacters.Count - 1; i >= 0; i--)
        {
            SCharacter character = сharacters[i];
            
            // If a live, non-null character already has this name it is skipped, so it is not
            // moved to the saved position.
            if (characters.ContainsKey(character.CharacterName) && characters[character.CharacterName] != null)
            {
                continue;
            }
            
            if(ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.LogFormat("Spawning {0}", character.CharacterName);
            }
            
            MonoSingleton<GameController>.Instance.ApplyCharacterData(character.CharacterName, character.skin, character.Position, new Vector3(0, character.r, 0), character.IdleEnabled);
        }
    }
}
