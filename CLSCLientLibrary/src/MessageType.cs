/*
 * Severity levels for log entries, from Debug (0) to Error (3).
 */
namespace CLSCLientLibrary
{
    public enum MessageType
    {
        Debug = 0,
        Info = 1,
        Warning = 2,
        Error = 3
    }
}
