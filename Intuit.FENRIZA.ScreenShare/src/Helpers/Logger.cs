/*
 * Appends one line per call to a per-user log file. All four level methods go through Write, which
 * uses one static lock so writers in this process take turns.
 */
using Intuit.FENRIZA.ScreenShare.Interfaces;
using System;
using System.IO;

namespace Intuit.FENRIZA.ScreenShare.Helpers
{
    /// <summary>
    /// Writes one line a message (time, level, the formatted message) to the component's log file
    /// in the local application data folder.
    /// </summary>
    public class Logger : ILogger
    {
        public static readonly string LogFilePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Intuit", "ScreenShare", "ScreenShare.log");
        private static readonly object fileLock = new object();

        public void LogDebug(string message, params object[] args) { Write("Debug", message, args); }
        public void LogInfo(string message, params object[] args) { Write("Info", message, args); }
        public void LogWarning(string message, params object[] args) { Write("Warning", message, args); }
        public void LogError(string message, params object[] args) { Write("Error", message, args); }

        private void Write(string level, string message, object[] args)
        {
            lock (fileLock)
            {
                // Creates any missing folders first, and does nothing when they already exist.
                Directory.CreateDirectory(Path.GetDirectoryName(LogFilePath));
                // A format string that names more arguments than were given, such as "{1}" with
                // one argument, throws FormatException to the caller. Example: LogError("x - {0}",
                // "boom") appends "<time>; Error; x - boom".
                File.AppendAllText(LogFilePath, $"{DateTime.Now}; {level}; {string.Format(message, args)}{Environment.NewLine}");
            }
        }
    }
}
