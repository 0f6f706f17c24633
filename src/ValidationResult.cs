/// <summary>
/// Validation outcomes, including a separate test-mode success and a test-mode check failure.
/// </summary>
public enum ValidationResult
{
    Success,
    Failed,
    Error,
    SuccessTest,
    FailedTestModeCheck,
}
