/*
 * Appends formatted log lines to one file and forwards each call to an optional successor logger.
 * The public methods format the message and write a line with the time, process id, thread id and
 * type. They then pass the original format and arguments on, so each logger in the chain formats
 * for itself.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using CLSCLientLibrary.Interface;

namespace CLSCLientLibrary
{
    internal class Logger : ICLSLogger
    {
        public Logger(string logFilePath)
        {
            m_logFilePath = logFilePath;
        }

        public void LogMessage(MessageType type, string format, params object[] args)
        {
            if (format == null) throw new ArgumentNullException(nameof(format));

            // Arguments are applied with string.Format, so placeholders in format must match args.
            // A mismatch throws FormatException before anything is written.
            string message = string.Format(format, args);

            LogMessage(message, type);

            if (Successor != null)
            {
                Successor.LogMessage(type, format, args);
            }
        }

        public void LogErrorMessage(string format, params object[] args)
        {
            if (format == null) throw new ArgumentNullException(nameof(format));

            string message = string.Format(format, args);

            LogMessage(message, MessageType.Error);

            if (Successor != null)
            {
                Successor.LogErrorMessage(format, args);
            }
        }

        public void LogDebugMessage(string message, params object[] args)
        {
            LogInDebugMessage(message, args);
        }

        public ICLSLogger Successor { get; set; }

        /// <summary>
        /// Calls to this method are removed from builds without the DEBUG symbol, so release builds
        /// neither write nor forward debug messages. In debug builds, the successor receives them
        /// through LogMessage with the Debug type.
        /// </summary>
        [Conditional("DEBUG")]
        private void LogInDebugMessage(string message, object[] args)
        {
            LogMessage(MessageType.Debug, message, args);
        }

        private string FormatMessage(MessageType type, string message)
        {
            return string.Format(
                "{0}; ProcessId={1}; ThreadId={2}; MessageType={3}; Message={4}.",
                DateTime.Now,
                Process.GetCurrentProcess().Id,
                Thread.CurrentThread.ManagedThreadId,
                type,
                message);
        }

        private void WriteToFile(string message)
        {
            // The lock serializes writes from this instance only. FileShare.Read lets other
            // processes read the file, but not write to it, while it is open.
            lock (m_lock)
            {
                var fs = new FileStream(m_logFilePath, FileMode.Append, FileAccess.Write, FileShare.Read);
                // Disposing the writer also closes the FileStream.
                using (var file = new StreamWriter(fs))
                {
                    file.WriteLine(message);
                }
            }
        }

        private void LogMessage(string message, MessageType type)
        {
            var messageToBeWritten = FormatMessage(type, message);
            WriteToFile(messageToBeWritten);
        }

        private readonly string m_logFilePath;
        private readonly object m_lock = new object();
    }
}
