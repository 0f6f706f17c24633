// Stand-in for Unity's UnityEngine.Matrix4x4: a 4x4 transform matrix (column vectors, as Unity uses them),
// built from translation, rotation and scale, used to move points between spaces.
namespace UnityEngine
{
    [System.Serializable]
    public struct Matrix4x4
    {
        public float m00, m10, m20, m30;
        public float m01, m11, m21, m31;
        public float m02, m12, m22, m32;
        public float m03, m13, m23, m33;

        public static Matrix4x4 identity => new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f };

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            var r0 = q * new Vector3(1f, 0f, 0f);
            var r1 = q * new Vector3(0f, 1f, 0f);
            var r2 = q * new Vector3(0f, 0f, 1f);
            return new Matrix4x4
            {
                m00 = r0.x * s.x, m10 = r0.y * s.x, m20 = r0.z * s.x,
                m01 = r1.x * s.y, m11 = r1.y * s.y, m21 = r1.z * s.y,
                m02 = r2.x * s.z, m12 = r2.y * s.z, m22 = r2.z * s.z,
                m03 = pos.x, m13 = pos.y, m23 = pos.z, m33 = 1f
            };
        }

        // The inverse of TRS(pos, q, s): each row is a rotated axis over its scale, then the moved origin.
        public static Matrix4x4 InverseTRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            var r0 = q * new Vector3(1f, 0f, 0f) / s.x;
            var r1 = q * new Vector3(0f, 1f, 0f) / s.y;
            var r2 = q * new Vector3(0f, 0f, 1f) / s.z;
            return new Matrix4x4
            {
                m00 = r0.x, m01 = r0.y, m02 = r0.z, m03 = -Vector3.Dot(r0, pos),
                m10 = r1.x, m11 = r1.y, m12 = r1.z, m13 = -Vector3.Dot(r1, pos),
                m20 = r2.x, m21 = r2.y, m22 = r2.z, m23 = -Vector3.Dot(r2, pos), m33 = 1f
            };
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) => new Matrix4x4
        {
            m00 = a.m00 * b.m00 + a.m01 * b.m10 + a.m02 * b.m20 + a.m03 * b.m30,
            m10 = a.m10 * b.m00 + a.m11 * b.m10 + a.m12 * b.m20 + a.m13 * b.m30,
            m20 = a.m20 * b.m00 + a.m21 * b.m10 + a.m22 * b.m20 + a.m23 * b.m30,
            m30 = a.m30 * b.m00 + a.m31 * b.m10 + a.m32 * b.m20 + a.m33 * b.m30,
            m01 = a.m00 * b.m01 + a.m01 * b.m11 + a.m02 * b.m21 + a.m03 * b.m31,
            m11 = a.m10 * b.m01 + a.m11 * b.m11 + a.m12 * b.m21 + a.m13 * b.m31,
            m21 = a.m20 * b.m01 + a.m21 * b.m11 + a.m22 * b.m21 + a.m23 * b.m31,
            m31 = a.m30 * b.m01 + a.m31 * b.m11 + a.m32 * b.m21 + a.m33 * b.m31,
            m02 = a.m00 * b.m02 + a.m01 * b.m12 + a.m02 * b.m22 + a.m03 * b.m32,
            m12 = a.m10 * b.m02 + a.m11 * b.m12 + a.m12 * b.m22 + a.m13 * b.m32,
            m22 = a.m20 * b.m02 + a.m21 * b.m12 + a.m22 * b.m22 + a.m23 * b.m32,
            m32 = a.m30 * b.m02 + a.m31 * b.m12 + a.m32 * b.m22 + a.m33 * b.m32,
            m03 = a.m00 * b.m03 + a.m01 * b.m13 + a.m02 * b.m23 + a.m03 * b.m33,
            m13 = a.m10 * b.m03 + a.m11 * b.m13 + a.m12 * b.m23 + a.m13 * b.m33,
            m23 = a.m20 * b.m03 + a.m21 * b.m13 + a.m22 * b.m23 + a.m23 * b.m33,
            m33 = a.m30 * b.m03 + a.m31 * b.m13 + a.m32 * b.m23 + a.m33 * b.m33
        };

        public Vector3 MultiplyPoint3x4(Vector3 p) => new Vector3(
            m00 * p.x + m01 * p.y + m02 * p.z + m03,
            m10 * p.x + m11 * p.y + m12 * p.z + m13,
            m20 * p.x + m21 * p.y + m22 * p.z + m23);
    }
}
