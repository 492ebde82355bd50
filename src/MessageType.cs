/// <summary>
/// The kind of a TcpMessenger message, sent as one byte before its text.
/// </summary>
public enum MessageType : byte
{
    Info,
    Warning,
    Error
}
