/// <summary>
/// Transaction outcomes, with NoResult as the default zero value.
/// </summary>
public enum TXN_RESULT
{
    NoResult,
    Authorized,
    Refused,
    Canceled,
    Pending,
    Error,
}
