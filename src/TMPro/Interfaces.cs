using UnityEngine;
using UnityEngine.UI;


namespace TMPro
{
    /// <summary>
    /// Interface to TextElement Classes. (TextMeshPro & TextMeshProUGUI)
    /// </summary>
    public interface ITextElement
    {
        Material sharedMaterial { get; }
        /// <summary>
        /// Same signature as ICanvasElement.Rebuild in UnityEngine.UI, so one method can serve
        /// both.
        /// </summary>
        void Rebuild(CanvasUpdate update);
        /// <summary>
        /// Matches UnityEngine.Object.GetInstanceID, so any Unity object subclass already satisfies
        /// it.
        /// </summary>
        int GetInstanceID();
    }

    /// <summary>
    /// Internal, so it is visible only inside its own assembly.
    /// </summary>
    internal interface ITweenValue
    {
        void TweenValue(float floatPercentage);
        /// <summary>
        /// Ignores Time.scale and uses Time.unscaledDeltaTime as the delta.
        /// </summary>
        bool ignoreTimeScale { get; }
        /// <summary>
        /// Duration of the tween in seconds.
        /// </summary>
        float duration { get; }
        /// <summary>
        /// If the tween has a valid target. e.g not being null or destroyed
        /// </summary>
        bool ValidTarget();
    }
}
