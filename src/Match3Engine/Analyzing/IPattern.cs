namespace Match3Engine.Analyzing
{
  /// <summary>
  /// Simple analyze pattern.
  /// </summary>
  public interface IPattern<T>
  {
    /// <summary>
    /// Returns T, so what "no match" means depends on T's default.
    /// </summary>
    T Match();
  }
}
