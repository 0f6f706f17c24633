/*
 * Generic holder of UI clouds. Update refreshes all of them every delay seconds, and the clouds
 * can be hidden or shown together. Subclasses override Init, which Start calls once, for their
 * setup.
 */
using static App;
using System.Collections.Generic;
using UnityEngine;

public class CloudManager<T> : MonoBehaviour where T : UICloud
{
    [SerializeField]
    protected List<T> clouds = new List<T>();

    public T cloudTemplate;

    private float m_time;

    public float delay = 1.0f;

    public virtual void UpdateClouds()
    {
        for (int i = 0; i < clouds.Count; i++)
        {
            T cloud = clouds[i];
            if (!cloud)
            {
                // Clouds whose objects were destroyed compare as false and are removed from the
                // list.
                clouds.RemoveAt(i);
                continue;
            }
            cloud.UpdateCloud();
        }
    }

    public virtual void HideClouds()
    {
        for (int i = 0; i < clouds.Count; i++)
        {
            T cloud = clouds[i];
            cloud.HideCloud();
        }
    }

    public virtual void ShowClouds()
    {
        for (int i = 0; i < clouds.Count; i++)
        {
            T cloud = clouds[i];
            cloud.ShowCloud();
        }
    }

    protected virtual void Init()
    { }

    private void Start()
    {
        Init();
    }

    private void Update()
    {
        m_time -= Time.deltaTime;
        // m_time starts at 0, so the first frame below zero refreshes at once and then waits delay
        // seconds.
        if (m_time < 0)
        {
            UpdateClouds();
            m_time = delay;
        }
    }
}
