namespace Match3Engine
{
  /// <summary>
  /// Interface of composite that has child contents.
  /// </summary>
  public interface IContentComposite : IContentItem
  {
    /// <summary>
    /// Reports that there is no child content. AddContent and RemoveContent take the concrete
    /// ContentItem, not the interface.
    /// </summary>
    bool Empty { get; }
    /// <summary>
    /// Add new content to composite.
    /// </summary>
    /// <param name="content">New content.</param>
    void AddContent(ContentItem content);

    /// <summary>
    /// Remove content from composite.
    /// </summary>
    /// <param name="content">Removed content.</param>
    void RemoveContent(ContentItem content);

    Slot GetSlot();
  }
}
