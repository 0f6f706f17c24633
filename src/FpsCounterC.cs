/*
 * Shows an averaged frame rate in a text element outside production builds, refreshing once per
 * update interval and hiding the text in production.
 */
using UnityEngine;
using TMPro;


public class FpsCounterC : MonoBehaviour
{
    public float updateInterval = 0.5f;
    public TMP_Text Text;
    
    private float accum = 0;
    private float frames = 0;
    
    private float timeleft;
    
    bool isEnable;
    
    private void Start()
    {
        timeleft = updateInterval;
        isEnable = !ResourceManager.GetGeneralSettings().IsProductionBuild();
    }

    private void Update()
    {
        if (isEnable)
        {

            timeleft -= Time.deltaTime;
            // Adds the instantaneous rate scaled by timeScale, e.g. timeScale 1 and 0.02 s per
            // frame adds 50.
            accum += Time.timeScale / Time.deltaTime;
            ++frames;
            
            if( timeleft <= 0.0 )
            {
                Text.text = "FPS - " + (accum / frames).ToString("f2");
                timeleft = updateInterval;
                accum = 0f;
                frames = 0;
            }
        }
        else
        {
            Text.enabled = false;
        }
    }
}
