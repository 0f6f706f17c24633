/*
 * Gives named characters' AI a configured idle chapter while an event runs, and clears it when the
 * event ends. Each entry in characterDatas pairs a character name with a chapter. StartIdle runs
 * on init and again on event start, and EndEvent sets each chapter back to empty. After every
 * change the AI reloads its start-game actions so the new chapter takes effect.
 */
using System.Collections.Generic;
using CharacterSystem;
using UnityEngine;

public class CharacterIdlePart : InGameEvents.EventPart
{
    [System.Serializable]
    public class CharacterIdlesData
    {
        public string name;

        public string idleChapter;
    }

    public List<CharacterIdlesData> characterDatas = new List<CharacterIdlesData>();

    public override void OnInit()
    {
        StartIdle();
    }

    public void StartIdle()
    {
        foreach (CharacterIdlesData characterData in characterDatas)
        {
            BaseCharacter characterByName = MonoSingleton<GameController>.Instance.GetCharacterByName(characterData.name, true);
            // Characters that are not found, or that have no AI, are skipped, so an entry whose
            // name matches no character has no effect.
            if ((bool)characterByName && (bool)characterByName.CharacterAI)
            {
                characterByName.CharacterAI.idleChapter = characterData.idleChapter;
                characterByName.CharacterAI.LoadStartGameActions();
            }
        }
    }

    public override void StartEvent()
    {
        base.StartEvent();
        StartIdle();
    }

    public override void EndEvent()
    {
        base.EndEvent();
        foreach (CharacterIdlesData characterData in characterDatas)
        {
            BaseCharacter characterByName = MonoSingleton<GameController>.Instance.GetCharacterByName(characterData.name, true);
            if ((bool)characterByName && (bool)characterByName.CharacterAI)
            {
                // Clearing the chapter and reloading the actions returns the character to its
                // behaviour without an idle chapter.
                characterByName.CharacterAI.idleChapter = string.Empty;
                characterByName.CharacterAI.LoadStartGameActions();
            }
        }
    }
}
