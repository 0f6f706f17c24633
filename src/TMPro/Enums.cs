namespace TMPro
{
    /// <summary>
    /// Types of events produced by the distance transform generator
    /// </summary>
    public enum Compute_DistanceTransform_EventTypes { Processing = 0, Completed = 1 };

    /// <summary>
    /// Text input Caret Positions
    /// </summary>
    public enum CaretPosition { None = 0, Left = 1, Right = 2, };

    /// <summary>
    /// Types of Masking that are available.
    /// </summary>
    public enum MaskingTypes { MaskOff = 0, MaskHard = 1, MaskSoft = 2 };

    /// <summary>
    /// Different offset types that affects SoftMask
    /// </summary>
    public enum MaskingOffsetMode { Percentage = 0, Pixel = 1 };
}
