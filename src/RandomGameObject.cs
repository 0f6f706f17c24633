/*
 * When enabled with autoStart on, deactivates every object in the array and then activates one
 * chosen at random. Subclasses override both steps.
 */
using UnityEngine;

public class RandomGameObject : MonoBehaviour
{
    public GameObject[] objects;

    public bool autoStart = true;

    protected virtual void OnEnable()
    {
        if (autoStart)
        {
            SetRandom();
        }
    }

    public virtual void SetRandom()
    {
        HideAll();
        // The upper bound is exclusive, so any index is possible. An empty array gives index 0 and
        // fails.
        objects[Random.Range(0, objects.Length)].SetActive(true);
    }

    public virtual void HideAll()
    {
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].SetActive(false);
        }
    }
}
