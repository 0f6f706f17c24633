namespace LogSystem
{
  /// <summary>
  /// Values are single bits, so a cast to UnityEngine.LogType misreads them: Warning (4) becomes
  /// Exception there.
  /// </summary>
  public enum LogType
  {
    Error = 1,
    Assert = 2,
    Warning = 4,
    Log = 8,
    Exception = 16
  }
}
