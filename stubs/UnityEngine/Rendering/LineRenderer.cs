// Stand-in for Unity's UnityEngine.LineRenderer (+ TrailRenderer): the line's points and end colours are kept; nothing is drawn.
using System;

namespace UnityEngine
{
    public sealed class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[0];

        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        public int positionCount
        {
            get => m_Positions.Length;
            set => Array.Resize(ref m_Positions, Math.Max(0, value));
        }

        public int numPositions { get => positionCount; set => positionCount = value; }

        public void SetVertexCount(int count) { positionCount = count; }

        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length) throw new ArgumentOutOfRangeException(nameof(index));
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index) => m_Positions[index];

        // Sets as many points as the line has (or as are given, if fewer).
        public void SetPositions(Vector3[] positions)
        {
            if (positions == null) return;
            Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length));
        }
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;

        // Drops the points laid so far (none are kept, as nothing is drawn).
        public void Clear() { }
    }
}
