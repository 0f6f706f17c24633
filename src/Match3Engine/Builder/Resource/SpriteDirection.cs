namespace Match3Engine.Builder.Resource
{
  /// <summary>
  /// Direction of animal.
  /// </summary>
  public enum SpriteDirection
  {
    /// <summary>
    /// Left is first, so default(SpriteDirection) is Left.
    /// </summary>
    Left,
    Down
  }
}
