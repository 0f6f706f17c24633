/*
 * Keeps a changing crowd of passers on screen. Once the game is ready, it loads a PassersDataBase
 * by name and schedules countOnScene.min spawns. Each attempt draws a weighted PassersData, and it
 * retries after a random delay while an action runs, while the type is unavailable, or while a
 * character of that name exists. Live characters are tracked by name, and each removal schedules a
 * replacement.
 */
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using CharacterSystem;
using Passers;
using UnityEngine;

public class PassersController : MonoBehaviour
{
    protected PassersDataBase dataBase;
    public string dataBaseName;

    public int currentCount;

    public WaypointPathfinder pathfinder;

    private bool isDestroy;

    private Dictionary<string, BaseCharacter> _characters = new Dictionary<string, BaseCharacter>();

    private void Start()
    {
        GameController.OnGameReady += Init;
    }

    private void Init()
    {
        // Without a loader, it returns while still subscribed, so it runs again on the next
        // OnGameReady.
        if (!AssetBundlesLoader.HasInstance)
        {
            return;
        }
        dataBase = AssetBundlesLoader.Instance.GetPasserDataBase(dataBaseName) as PassersDataBase;
        // The minimum count is truncated: 2.7 schedules 2 spawns.
        SpawnCharacterWithDelay((int)dataBase.countOnScene.min);
        GameController.OnGameReady -= Init;
    }

    private void OnDestroy()
    {
        foreach (var pair in _characters)
        {
            if (GameController.HasInstance)
            {
                GameController.Instance.RemoveCharacterFromScene(pair.Key);
            }
            else
            {
                Destroy(pair.Value.gameObject);
            }
        }
        // Any spawn attempt that reaches the isDestroy check after this returns without spawning.
        isDestroy = true;
    }

    public void OnRemoveCharacter(BaseCharacter character)
    {
        if (_characters.ContainsKey(character.characterName))
        {
            _characters.Remove(character.characterName);
        }
        // Each removal schedules one replacement attempt, which is the only way to refill once the
        // maximum has stopped spawning.
        SpawnCharacterWithDelay();
        currentCount--;
    }

    public void SpawnCharacter(PassersData data)
    {
        BaseCharacter newCharacter;
        if (data.TrySpawnCharacter(out newCharacter))
        {
            newCharacter.OnRemoveCharacter += OnRemoveCharacter;
            newCharacter.CharacterAI.passerData = data;
            // Keyed by characterName, which OnRemoveCharacter must find on the character to drop
            // the entry; a second passer with the same name is not spawned while this one is
            // tracked.
            _characters.Add(data.characterName, newCharacter);
            currentCount++;
        }
    }

    public void SpawnCharacter()
    {
        if (ActionManager.HasInstance && ActionManager.Instance.IsRunning)
        {
            SpawnCharacterWithDelay();
            return;
        }
        if (isDestroy)
        {
            return;
        }

        // Compared as a float, so a max of 3.5 lets the count reach 4. At the limit, no retry is
        // scheduled.
        if (currentCount >= dataBase.countOnScene.max)
        {
            return;
        }
        PassersData data = dataBase.GetRandomPasserData();
        if (!data.IsAvailable())
        {
            SpawnCharacterWithDelay();
            return;
        }
        string name = data.characterName;
        if (!_characters.ContainsKey(name))
        {
            SpawnCharacter(data);
        }
        else
        {
            SpawnCharacterWithDelay();
        }
    }

    public void SpawnCharacterWithDelay()
    {
        float delay = dataBase.delay.GetRandom();
        InvokeHelper.Invoke(SpawnCharacter, delay, false);
    }

    public void SpawnCharacterWithDelay(int count)
    {
        float fullDelay = 0;
        for (int i = 0; i < count; i++)
        {
            float delay = dataBase.delay.GetRandom();
            // Delays add up, so draws of 1, 0.5 and 2 seconds spawn at 1, 1.5 and 3.5 seconds.
            fullDelay += delay;
            InvokeHelper.Invoke(SpawnCharacter, fullDelay, false);
        }
    }
}
