namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// Explicit values keep stored integers stable if members are reordered or inserted.
    /// </summary>
    public enum ResolutionMode
    {        
        /// <summary>
        /// No resolution setting.
        /// </summary>
        None = 0,
        /// <summary>
        /// The fading value will be calculated for each segment.
        /// </summary>
        PerSegment = 1,
        /// <summary>
        /// The fading value will be calculated for each line.
        /// </summary>
        PerLine = 2,
    }
}
