/*
 * Declares leveled logging with format strings and params arguments, used here to record launch
 * and session-end errors.
 */
namespace Intuit.FENRIZA.ScreenShare.Interfaces
{
    public interface ILogger
    {
        void LogDebug(string message, params object[] args);
        void LogInfo(string message, params object[] args);
        void LogWarning(string message, params object[] args);
        void LogError(string message, params object[] args);
    }
}
