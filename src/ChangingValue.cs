/*
 * A struct that wraps a value and raises a UnityEvent with the old and new value whenever an
 * assignment actually changes it. Because it is a struct, copies get their own value but share the
 * event object once one exists. The parameterless default leaves the event null until
 * OnValueChanged is first read.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public struct ChangingValue<T> where T : struct
{
    [Serializable]
    public class ChangingValueEvent : UnityEvent<T, T>
    {
    }

    /// <summary>
    /// Get or set the value; listeners are notified when it changes.
    /// </summary>
    public T Value
    {
        get { return m_value; }
        set
        {
            // Equality is checked with Equals, so assigning the same value raises no event.
            if (!m_value.Equals(value))
            {
                T currentValue = m_value;
                m_value = value;
                EventHelper.SafeCall(m_OnValueChanged, currentValue, m_value);
            }
        }
    }

    /// <summary>
    /// Callback executed when the Value of the value changes.
    /// </summary>
    public ChangingValue<T>.ChangingValueEvent OnValueChanged
    {
        get
        {
            // Lazily creates the event for default-constructed instances; a copy taken before this
            // point will not see the new event.
            if (m_OnValueChanged == null)
                m_OnValueChanged = new ChangingValue<T>.ChangingValueEvent();
            return m_OnValueChanged;
        }
    }

    public ChangingValue(T value)
    {
        m_value = value;
        m_OnValueChanged = new ChangingValue<T>.ChangingValueEvent();
    }

    public ChangingValue(T value, UnityAction<T, T> onValueChanged)
    {
        m_value = value;
        m_OnValueChanged = new ChangingValue<T>.ChangingValueEvent();
        m_OnValueChanged.AddListener(onValueChanged);
    }

    private T m_value;

    private ChangingValue<T>.ChangingValueEvent m_OnValueChanged;
}
