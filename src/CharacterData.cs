using CharacterSystem;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Save-side copy of the game's characters for one scene, restored by spawning any character that
/// is not already present.
/// </summary>
[System.Serializable]
public class CharacterData : BaseData
{
    [System.Serializable]
    public class SCharacter
    {
        public string CharacterName;
        public bool IdleEnabled;
        public Vector3 Position;
        public int r;
        public string skin;
    }

    public List<SCharacter> сharacters = new List<SCharacter>();

    /// <summary>
    /// Refreshes only entries already in the list. A saved name with no live character keeps its
    /// old values.
    /// </summary>
    public override void Update()
    {
        for (int i = 0; i < сharacters.Count; i++)
        {
            SCharacter сharacter = сharacters[i];
            BaseCharacter gameCharacter = MonoSingleton<GameController>.Instance.GetCharacterByName(сharacter.CharacterName);

            UpdateSaveCharacterByGameCharacter(сharacter, gameCharacter);
        }
    }

    public void UpdateSaveCharacterByGameCharacter(SCharacter saveCharacter, BaseCharacter gameCharacter)
    {
        if (gameCharacter == null)
		{
			return;
		}

		saveCharacter.Position = gameCharacter.GetPosition();
        // Only the y rotation is kept, truncated to int; for example, 89.9 is stored as 89.
        saveCharacter.r        = (int) gameCharacter.GetRotation().y;

        bool isidle = gameCharacter.CharacterAI != null && gameCharacter.CharacterAI.IsEnabled;
        saveCharacter.IdleEnabled  = isidle;    
        saveCharacter.CharacterName = gameCharacter.characterName;
        saveCharacter.skin =  gameCharacter.skinManager.currentSkin;
    }

    /// <summary>
    /// Rebuilds the list from every live character, skipping null entries, so it replaces whatever
    /// was saved before.
    /// </summary>
    public void LoadAllCharacters()
    {
        сharacters.Clear();
        Dictionary<string, BaseCharacter> characters = MonoSingleton<GameController>.Instance.GetAllCharacters();

        foreach (KeyValuePair<string, BaseCharacter> pair in characters)
        {
            if (pair.Value == null)
            {
                continue;
            }
            SCharacter сharacter = new SCharacter();
            UpdateSaveCharacterByGameCharacter(сharacter, pair.Value);
            сharacters.Add(сharacter);
        }
    }

    /// <summary>
    /// Spawns only saved characters that are missing or null in the game; ones already present keep
    /// their live position and skin.
    /// </summary>
    public override void Apply()
    {
        Dictionary<string, BaseCharacter> characters = MonoSingleton<GameController>.Instance.GetAllCharacters();
    
        for (int i = сharacters.Count - 1; i >= 0; i--)
        {
            SCharacter сharacter = сharacters[i];
            
            if (characters.ContainsKey(сharacter.CharacterName) && characters[сharacter.CharacterName] != null)
            {
                continue;
            }
            
            if(ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.LogFormat("Spawning {0}", сharacter.CharacterName);
            }
            
            // Rotation is restored around y only, with x and z set to 0.
            MonoSingleton<GameController>.Instance.ApplyCharacterData(сharacter.CharacterName, сharacter.skin, сharacter.Position, new Vector3(0, сharacter.r, 0), сharacter.IdleEnabled);
        }
    }
}
