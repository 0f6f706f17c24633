/*
 * Emits bursts of emisionCount particles every emitPause seconds until duration elapses, then
 * disables itself. Each burst raises OnEmit and schedules OnDestroy after the particle lifetime
 * multiplier, in seconds, through InvokeHelper. Reset re-enables the component and clears both
 * timers.
 */
using UnityEngine;
using UnityEngine.Events;

public class ParticleSystemEmmiter : MonoBehaviour
{
    public ParticleSystem system;

    public UnityEvent OnEmit;
    public UnityEvent OnDestroy;
    
    public int emisionCount = 1;
    public float duration = 2f;
    public float emitPause = 0.1f;

    private float m_Duration;
    private float m_EmitPause;

    public void Start()
    {
        // The pause counter is primed to emitPause so the first Update emits immediately. Example:
        // with a pause of 0.1 and a duration of 2, about 20 bursts occur, depending on frame
        // timing.
        m_EmitPause = emitPause;
    }

    public void Update()
    {
        if (m_EmitPause >= emitPause)
        {
            Emit();
            m_EmitPause = 0f;
        }
        m_EmitPause += Time.deltaTime;
        
        m_Duration += Time.deltaTime;
        if (m_Duration > duration)
        {
            enabled = false;
        }
    }

    public void Emit()
    {
        ParticleSystem.MainModule mainModule = system.main;
        system.Emit(emisionCount);
        EventHelper.SafeCall(OnEmit);
        if (OnDestroy != null)
        {
            // One delayed OnDestroy is scheduled per burst, not once per run.
            InvokeHelper.Invoke(() => OnDestroy.Invoke(), 
                                         system.main.startLifetimeMultiplier);
        }
    }

    protected void Destroy()
    {
        
    }

    public void Reset()
    {
        // Counters go to 0 here, unlike in Start, so the first burst after Reset waits one
        // emitPause. Unity also calls a method named Reset when the component is reset in the
        // editor.
        enabled = true;
        m_Duration = 0;
        m_EmitPause = 0;
    }
}
