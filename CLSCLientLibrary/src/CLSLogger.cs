/*
 * Writes the library's diagnostic log lines through a chain of ICLSLogger objects. The head of the
 * chain starts as a file logger under the local application data folder. The static constructor
 * builds the file path and creates its folder before any call. AddLogger puts new loggers in front
 * of the chain. Each Log* method recreates the folder if needed and retries the whole chain, so
 * I/O and access failures are not passed to callers.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using CLSCLientLibrary.Interface;

namespace CLSCLientLibrary
{
    internal class CLSLogger
    {
        public const string CLSLoggerLogFileName = @"CLSClientLogger.log";

        static CLSLogger()
        {
            var pathSegments = new[]
            {
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Intuit", "CLSLibrary",
                CLSLoggerLogFileName
            };
            // Aggregate folds Path.Combine over the segments from left to right, which joins the
            // local data folder, two subfolders and the file name.
            string CLSLoggerFilePath = pathSegments.Aggregate(Path.Combine);
            LogFileDirectoryName = Path.GetDirectoryName(CLSLoggerFilePath);
            EnsureDirectoryExists();
            m_headLogger = new Logger(CLSLoggerFilePath);
        }

        private static void EnsureDirectoryExists()
        {
            if (!Directory.Exists(LogFileDirectoryName))
            {
                Directory.CreateDirectory(LogFileDirectoryName);
            }
        }

        public static void AddLogger(ICLSLogger logger)
        {
            if (logger == null) throw new ArgumentNullException(nameof(logger));
            // Walks the whole chain so the same instance is never added twice; a repeated add
            // returns without change.
            for (var current = m_headLogger; current != null; current = current.Successor)
            {
                if (current == logger) return;
            }

            // New loggers go in front, so the latest one added sees each message first. The file
            // logger is reached only if the loggers ahead of it forward the call.
            logger.Successor = m_headLogger;
            m_headLogger = logger;
        }

        public static void LogMessage(MessageType type, string message, params object[] args)
        {
            bool written = false;
            // At most three attempts are made, and after the third failure the message is dropped.
            // Each retry re-runs the whole chain, so loggers that wrote before the throw write
            // again.
            for (var retries = 0; retries < 3 && written == false; retries++)
            {
                try
                {
                    EnsureDirectoryExists();
                    m_headLogger.LogMessage(type, message, args);
                    written = true;
                }
                catch (UnauthorizedAccessException)
                {
                }
                catch (IOException)
                {
                    // An IOException, such as the file being held by another writer, waits one
                    // second before the next attempt. Access denials retry at once.
                    Thread.Sleep(1000);
                }
            }
        }

        public static void LogErrorMessage(string format, params object[] args)
        {
            bool written = false;
            for (var retries = 0; retries < 3 && written == false; retries++)
            {
                try
                {
                    EnsureDirectoryExists();
                    m_headLogger.LogErrorMessage(format, args);
                    written = true;
                }
                catch (UnauthorizedAccessException)
                {
                }
                catch (IOException)
                {
                    Thread.Sleep(1000);
                }
            }
        }

        public static void LogDebugMessage(string format, params object[] args)
        {
            bool written = false;
            for (var retries = 0; retries < 3 && written == false; retries++)
            {
                try
                {
                    EnsureDirectoryExists();
                    m_headLogger.LogDebugMessage(format, args);
                    written = true;
                }
                catch (UnauthorizedAccessException)
                {
                }
                catch (IOException)
                {
                    Thread.Sleep(1000);
                }
            }
        }

        private static ICLSLogger m_headLogger;
        private static readonly string LogFileDirectoryName;
    }
}
