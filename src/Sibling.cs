/// <summary>
/// Choice between moving a transform to the first or the last sibling position.
/// </summary>
public enum Sibling
{
    SetAsFirstSibling,
    SetAsLastSibling,
}
