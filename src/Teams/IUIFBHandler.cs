/*
 * Exposes a read-only int Aid, a string Fb and a UnityEngine.UI Image Avatar.
 */
namespace Teams
{
    using UnityEngine.UI;

    public interface IUIFBHandler
    {
        int Aid { get; }
        string Fb { get; }
        Image Avatar { get; }
    }
}
