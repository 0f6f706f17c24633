/*
 * When enabled with autoStart on, assigns one randomly chosen material from the array to the
 * renderer.
 */
using UnityEngine;

public class RandomMaterial : MonoBehaviour
{
    public Renderer renderer;
    public Material[] objects;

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
        renderer.material = objects[UnityEngine.Random.Range(0, objects.Length)];
    }
}
