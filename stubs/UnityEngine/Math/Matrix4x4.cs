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

        public Vector3 MultiplyPoint3x4(Vector3 p) => new Vector3(
            m00 * p.x + m01 * p.y + m02 * p.z + m03,
            m10 * p.x + m11 * p.y + m12 * p.z + m13,
            m20 * p.x + m21 * p.y + m22 * p.z + m23);
    }
}
