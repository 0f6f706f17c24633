namespace Match3Engine.Creator
{
  /// <summary>
  /// Create action type.
  /// </summary>
  public enum CreatorActionType
  {
    /// <summary>
    /// The values are explicit, so reordering members keeps Toggle at 0.
    /// </summary>
    Toggle  = 0,
    Add     = 1,
    Remove  = 2,
  }
}
