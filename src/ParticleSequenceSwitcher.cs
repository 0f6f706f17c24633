/*
 * On wake, enables the first ParticleSequence in its list and disables the rest, then cycles which
 * one is enabled on each Switch call.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleSequenceSwitcher : MonoBehaviour
{
    public List<ParticleSequence> components = new List<ParticleSequence>();

    private int m_current;

    private int m_count;

    private void Awake()
    {
        m_count = components.Count;
        if (m_count > 0)
        {
            components[0].enabled = true;
            for (var i = 1; i < m_count; i++)
            {
                components[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// Disables the current one and enables the next, wrapping to 0 after the last; with three
    /// components the order is 0, 1, 2, 0.
    /// </summary>
    public void Switch()
    {
        components[m_current].enabled = false;
        m_current++;
        if (m_current >= m_count)
        {
            m_current = 0;
        }
        components[m_current].enabled = true;
    }

    /// <summary>
    /// Fills the list with this object's ParticleSequence components when the component is reset in
    /// the editor.
    /// </summary>
    private void Reset()
    {
        GetComponents(components);
    }
}
