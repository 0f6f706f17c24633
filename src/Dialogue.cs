/*
 * Asset holding a dialogue as an ordered array of DialogueStage entries.
 */
using UnityEngine;

public class Dialogue : ScriptableObject
{
    public DialogueStage[] stages;
}
