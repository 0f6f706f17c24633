namespace LogSystem
{
  /// <summary>
  /// Values step by two, so a cast to UnityEngine.LogType misreads them: Warning (4) becomes
  /// Exception there.
  /// </summary>
  public enum LogType
  {
    Error = 0,
    Assert = 2,
    Warning = 4,
    Log = 6,
    Exception = 8
  }
}
