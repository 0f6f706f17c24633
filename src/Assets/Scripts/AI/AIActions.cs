/*
 * Keeps, per character name, a list of distinct action file names and can later queue them all
 * again on that character's AI. AddActionsToPool records the entries, and ReplayActions looks the
 * character up through GameController and feeds each stored name back in the order it was added.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.AI
{
    public class AIActions
    {
        public Dictionary<string, List<string>> ActionsPool = new Dictionary<string, List<string>>();

        public AIActions()
        {
        }

        public void AddActionsToPool(string characterName, string fileName)
        {
            if (!ActionsPool.ContainsKey(characterName))
                ActionsPool.Add(characterName, new List<string>());
            if (!ActionsPool[characterName].Contains(fileName))
                ActionsPool[characterName].Add(fileName);
        }

        /// <summary>
        /// A name with no pool entry does nothing, and a character whose AI is null is skipped.
        /// </summary>
        public void ReplayActions(string characterName)
        {
            if (ActionsPool.ContainsKey(characterName))
            {
                var characterAi =
                    MonoSingleton<GameController>.Instance.GetCharacterByName(characterName).CharacterAI;
                if (characterAi == null)
                    return;

                foreach (var fileName in ActionsPool[characterName])
                {
                    characterAi.AddActionStage(fileName, false);
                }
                
            }
        }
    }
}
