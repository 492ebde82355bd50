/// <summary>
/// The outcome of LicenseChecker's trial check.
/// </summary>
public enum TrialState
{
    Valid,
    Warning,
    Expired,
    Error
}
