namespace TMPro
{
    /// <summary>
    /// Internal enumeration used to flag data in order to let the renderer know whether or not to render that portion of the geometry.
    /// </summary>
    public enum TextRenderFlags
    {
        /// <summary>
        /// Render sets all eight low bits; DontRender is zero, the default.
        /// </summary>
        DontRender = 0x0,
        Render = 0xFF
    }
}
