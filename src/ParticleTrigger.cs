/*
 * Sets or toggles emission on a group of particle systems, remembering the last state so the
 * parameterless call flips it.
 */
using UnityEngine;

public class ParticleTrigger : MonoBehaviour
{

    public ParticleSystem[] particleSystems;

    /// <summary>
    /// Starts true, so the first parameterless Trigger turns emission off.
    /// </summary>
    private bool m_state = true;

    public void Trigger()
    {
        Trigger(!m_state);
    }

    public void Trigger(bool state)
    {
        m_state = state;
        for (int i = 0; i < particleSystems.Length; i++)
        {
            var emission = particleSystems[i].emission;
            emission.enabled = state;
        }
    }
}
