/*
 * Shows exactly one of several child objects as the current state, switching by index.
 */
using UnityEngine;

public class UIStateElement : MonoBehaviour
{
    public Canvas elementCanvas;

    [SerializeField]
    private int startState;

    public GameObject[] states = new GameObject[0];

    private int m_currentState = 0;

    /// <summary>
    /// Indices outside the array are ignored. m_currentState starts at 0, so states[0] is
    /// deactivated on the first valid call.
    /// </summary>
    public virtual void SetState(int state)
    {
        if (states.Length > state && state >= 0)
        {
            if (elementCanvas)
            {
                // The optional canvas is turned off during the swap and on again afterwards, so
                // both objects change together before it draws.
                elementCanvas.enabled = false;
            }

            states[m_currentState].SetActive(false);
            states[state].SetActive(true);

            if (elementCanvas)
            {
                elementCanvas.enabled = true;
            }

            m_currentState = state;
        }
    }

    public void OnApplyPrefab()
    {
        for (int stateIndex = 0; stateIndex < states.Length; stateIndex++)
        {
            // Applies startState once a non-null entry is found; repeated calls set the same state
            // again.
            if (states[stateIndex] != null)
            {
                SetState(startState);
            }
        }
    }
}
