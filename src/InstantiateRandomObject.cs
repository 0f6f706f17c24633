/*
 * Replaces RandomGameObject's toggling of existing objects: it instantiates a randomly chosen
 * prefab as a child at localOffset and remembers each copy. HideAll destroys the remembered
 * copies.
 */
using System.Collections.Generic;
using UnityEngine;

public class InstantiateRandomObject : RandomGameObject
{
    public Vector3 localOffset;

    protected List<GameObject> spawnedGameObjects = new List<GameObject>();

    protected override void OnEnable()
    {
        if (autoStart)
        {
            // The previous copies are destroyed before base.OnEnable spawns a new one, so
            // re-enabling replaces the copy instead of stacking another.
            HideAll();
        }

        base.OnEnable();
    }

    public override void HideAll()
    {
        if (spawnedGameObjects.Count == 0)
            return;

        for (int i = 0; i < spawnedGameObjects.Count; i++)
        {
            Destroy(spawnedGameObjects[i]);
        }

        spawnedGameObjects.Clear();
    }

    /// <summary>
    /// Unlike the base method, this does not call HideAll first, so direct calls add another copy
    /// each time.
    /// </summary>
    public override void SetRandom()
    {
        GameObject obj = objects[Random.Range(0, objects.Length)];
        var objt = Instantiate(obj, transform, false);
        objt.transform.localPosition = localOffset;
        spawnedGameObjects.Add(objt);
    }
}
