using UnityEngine;

namespace Culling
{
    /// <summary>
    /// A sphere (position, radius) the culling group tests against the camera, with the visibility
    /// it last reported.
    /// </summary>
    public interface ICullingBound
    {
        bool Visible { get; set; }

        float Radius { get; set; }

        Vector3 Position { get; set; }

        void SetActive(bool value);
    }
}
