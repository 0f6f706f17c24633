/*
 * Spawns a batch of passers once the game reports it is ready. Start subscribes to
 * GameController.OnGameReady, and OnStart then fetches a passer database by name from the asset
 * bundle loader. It spawns countOnScene.max random entries, each moved to a random named spawn
 * point, and currentCount keeps their instance names distinct.
 */
using UnityEngine;
using CharacterSystem;
using Passers;

public class BirdsController : MonoBehaviour
{
    public string dataBaseName;

    protected PassersDataBase dataBase;

    public int currentCount = 0;

    void Start()
    {
        GameController.OnGameReady += OnStart;
    }

    void OnStart()
    {
        // Without a loader instance nothing spawns and dataBase stays null.
        if (!MonoSingleton<AssetBundlesLoader>.HasInstance)
            return;

        dataBase = MonoSingleton<AssetBundlesLoader>.Instance.GetPasserDataBase(dataBaseName) as PassersDataBase;
        for (int i = 0; i < dataBase.countOnScene.max; i++)
        {
            SpawnBird(dataBase.GetRandomPasserData());
            currentCount++;
        }
    }

    void SpawnBird(PassersData data)
    {
        BaseCharacter bc = null;
        string pointName = data.GetRandomSpawnPosition().name;
        // The instance name is characterName plus the count so far: "X", "X0", "X1" and so on.
        MonoSingleton<GameController>.Instance.CreateCharacterInScene(data.characterName, data.characterName + currentCount, Vector3.zero, Vector3.zero, out bc);
        bc.SetPosition(bc.MovementController.pathfinder.GetNamedPointPosition(pointName));
        bc.CharacterAI.passerData = data;
    }
}
