/// <summary>
/// How a condition compares a value with its target.
/// </summary>
public enum ComparerType
{
    Equal,
    Greater,
    GreaterEqual,
    Less,
    LessEqual
}
