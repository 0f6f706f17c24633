namespace Match3Engine.Explosions
{
  /// <summary>
  /// Ryposion radius structure.
  /// </summary>
  public struct ExplosionRadius
  {
    /// <summary>
    /// Horisontal radius.
    /// </summary>
    public int radiusA;

    /// <summary>
    /// Vertical radius.
    /// </summary>
    public int radiusB;
  }
}
