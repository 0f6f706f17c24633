namespace Match3Engine
{
  /// <summary>
  /// Interface of something that can be added as InnerContent to  <see cref="ICatContent" />.
  /// This interface provide a transaction of  attack command.
  /// </summary>
  public interface IContentItem
  {
    /// <summary>
    /// Returns content's composite parent.
    /// </summary>
    /// <returns>Interface of composite parent.</returns>
    IContentComposite GetParent();

    /// <summary>
    /// Assign new content's composite parent.
    /// </summary>
    /// <param name="composite">Interface of new parent.</param>
    void SetParent(ContentComposite composite);

    /// <summary>
    /// Transfer attack command to other  items higher in hierarchy.
    /// </summary>
    /// <returns>True if calling function is chain terminator.</returns>
    bool Attack();

    /// <summary>
    /// This is separate from Attack, which forwards up the parent chain. SetParent needs a concrete
    /// ContentComposite, while GetParent returns the interface.
    /// </summary>
    void Destroy();
  }
}
