/// <summary>
/// How the start-up import ended.
/// </summary>
public enum LoginResult
{
    None,
    Success,
    Cancelled,
    Exit
}
