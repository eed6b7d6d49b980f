using System;
using System.Collections.Generic;

namespace CLSCLientLibrary.Interface
{
    /// <summary>
    /// ICloudLoggingService defines the interface used to send logs to the CLS.service
    /// via REST API.
    /// </summary>
    public interface ICloudLoggingService
    {
        /// <summary>
        /// The URL of the CLS.service that the LogAgent is currently using to send logs.
        /// </summary>
        Uri CurrentCloudLoggingServiceUrl { get; }

        /// <summary>
        /// Current CLS configuration file path.
        /// </summary>
        string ConfigurationFilepath { get; }

        /// <summary>
        /// Sends a log asynchronously.
        /// clslog = Scenario, message, type
        /// </summary>
        /// <param name="scenario">Scenario in which this log needs to be added. </param>
        /// <param name="message">Message that needs to be logged.</param>
        /// <param name="type">LogType of log message. </param>
        /// <param name="basicLogData">Data essential for proper cls logging.</param>
        /// <param name="additionalLogData">Optional data that client wants to add to cls log.</param>
        /// <param name="callBack">Optional callback for notification of status </param>
        void LogAsync(string scenario, string message, MessageType type, IDictionary<string, string> basicLogData, IDictionary<string, string> additionalLogData, Action<CLSResponse> callBack = null);

        /// <summary>
        /// Sends a log asynchronously.
        /// clslog = message, type
        /// </summary>
        /// <param name="basicLogData">Data essential for proper cls logging.</param>
        /// <param name="additionalLogData">Optional data that client wants to add to cls log.</param>
        void LogAsync(string message, MessageType type, IDictionary<string, string> basicLogData, IDictionary<string, string> additionalLogData, Action<CLSResponse> callBack = null);

        /// <summary>
        /// Send the logs to CLS synchronously.
        /// </summary>
        CLSResponse LogSync(string scenario, string message, MessageType type, IDictionary<string, string> basicLogData, IDictionary<string, string> additionalLogData);

        CLSResponse LogSync(string message, MessageType type, IDictionary<string, string> basicLogData, IDictionary<string, string> additionalLogData);
    }
}
