/*
 * Debug window that shows frame rate and allocated and reserved memory in megabytes, refreshed
 * every frame. A nested counter counts frames, and each time half a second of real time passes it
 * turns that count into frames per second. Texture memory is written only when UpdateTexturesSize
 * is called with true. The window can also switch off and destroy the scene's CullingManager.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.Profiling;

public class UIPerformanceMonitorWindow : UIBaseWindow, IUIDisableAutoClose
{
    public TextMeshProUGUI fpsText;
    public TextMeshProUGUI memoryText;
    public TextMeshProUGUI memoryReserverText;
    public TextMeshProUGUI memoryTexturesText;

    class FPSCounter
    {
        public int CurrentFps;

        const float fpsMeasurePeriod = 0.5f;
        private int m_FpsAccumulator = 0;
        private float m_FpsNextPeriod = 0;

        const string display = "{0} FPS";

        public void Start()
        {
            m_FpsNextPeriod = Time.realtimeSinceStartup + fpsMeasurePeriod;
        }

        public void Update()
        {
            m_FpsAccumulator++;

            if (Time.realtimeSinceStartup > m_FpsNextPeriod)
            {
                // Frames in one 0.5 s period are divided by 0.5, so 30 frames gives 60 FPS.
                CurrentFps = (int)(m_FpsAccumulator / fpsMeasurePeriod);
                m_FpsAccumulator = 0;
                // The next deadline advances by a fixed step, not from the current time, so
                // periods stay on a 0.5 s grid.
                m_FpsNextPeriod += fpsMeasurePeriod;
            }
        }
    }

    private FPSCounter counter;

    private static float ConvertBytesToMegabytes(long bytes)
    {
        return (bytes / 1024f / 1024f);
    }

    public void Start()
    {
        counter = new FPSCounter();
        counter.Start();
    }

    public void Update()
    {
        counter.Update();
        // This shows the last completed measurement. It reads 0 until the first period ends.
        fpsText.text = counter.CurrentFps.ToString();

        // The "#.##" format shows up to two decimals and drops trailing zeros, so 0.5 MB shows as
        // .5.
        memoryText.text = ConvertBytesToMegabytes(Profiler.GetTotalAllocatedMemoryLong()).ToString("#.##");
        memoryReserverText.text = ConvertBytesToMegabytes(Profiler.GetTotalReservedMemoryLong()).ToString("#.##");
    }

    public void UpdateTexturesSize(bool state = true)
    {
        if (state)
        {
            memoryTexturesText.text = ConvertBytesToMegabytes(GetTexturesRuntimeMemorySize()).ToString("#.##");
        }
    }

    public long GetTexturesRuntimeMemorySize()
    {
        long memoryUsageInBytes = -1;
        return memoryUsageInBytes;
    }

    public void DestroyCullingGroups()
    {
        Culling.CullingManager culling = FindObjectOfType<Culling.CullingManager>();
        if (culling)
        {
            culling.TurnOff();
            // Destroy removes only the CullingManager component, not its GameObject.
            Destroy(culling);
        }
    }
}
