// Stand-in for the cloud logging service: runs LoggingServer until the process is ended.
using System;
using System.Threading;

namespace CloudLoggingService
{
    public static class Program
    {
        // Arguments: port, log file, and optionally the gateway header name and value to expect.
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8089;
            string logPath = args.Length > 1 ? args[1] : "cloudlogging.log";
            var server = new LoggingServer(port, logPath, args.Length > 3 ? args[2] : null, args.Length > 3 ? args[3] : null);
            server.Start();
            Console.WriteLine($"Cloud logging stand-in listening on port {port}, logging to {logPath}");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
