/*
 * Each frame, every fade group evaluates its curve at Time.time * rate + offset and sets the
 * result as the alpha of all its CanvasGroups.
 */
using UnityEngine;

public class UIGroupFade : MonoBehaviour
{

    [System.Serializable]
    public struct FadeGroup
    {
        public AnimationCurve curve;
        public float rate;
        public float offset;
        public CanvasGroup[] group;

        int m_count;
        float m_value;

        public void Update()
        {
            m_count = group.Length;
            // With rate 0.5 and offset 1, at Time.time 4 the curve is read at 3. The curve's wrap
            // mode decides values past its last key.
            m_value = curve.Evaluate(Time.time * rate + offset);
            for (int i = 0; i < m_count; i++)
            {
                group[i].alpha = m_value;
            }
        }

    }

    public FadeGroup[] fadeGroups;

    void Update()
    {
        for (int i = 0; i < fadeGroups.Length; i++)
        {
            fadeGroups[i].Update();
        }
    }

}
