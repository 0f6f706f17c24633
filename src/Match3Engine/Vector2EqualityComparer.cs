using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class Vector2EqualityComparer : IEqualityComparer<Vector2>
    {
        public bool Equals(Vector2 x, Vector2 y)
        {
            // Unity's Vector2 == counts vectors within a tiny distance as equal.
            return x == y;
        }

        public int GetHashCode(Vector2 obj)
        {
            // Hash on the nearest grid cell so vectors that compare equal share a hash.
            return (Mathf.RoundToInt(obj.x) * 397) ^ Mathf.RoundToInt(obj.y);
        }
    }
}
