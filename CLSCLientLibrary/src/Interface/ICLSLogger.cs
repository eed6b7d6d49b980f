/*
 * Contract for chained loggers: each implementation logs and may pass the call to Successor.
 */
namespace CLSCLientLibrary.Interface
{
    public interface ICLSLogger
    {
        void LogMessage(MessageType type, string message, params object[] args);
        void LogErrorMessage(string message, params object[] args);
        void LogDebugMessage(string message, params object[] args);
        ICLSLogger Successor { get; set; }
    }
}
