using UnityEngine;

namespace Match3Engine.NewCreator
{
    /// <summary>
    /// Listed in the asset menu under Match3Creator/Overlay/HAValues.
    /// </summary>
    [CreateAssetMenu(menuName = "Match3Creator/Overlay/HAValues")]
    public class OverlayHAItem : OverlayItem
    {
    }
}
