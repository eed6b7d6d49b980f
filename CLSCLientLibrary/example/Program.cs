/*
 * Builds the path of CLSConfiguration.xml next to the running executable and gets a logging
 * service for it. It then sends one entry synchronously and prints the result. A second entry is
 * sent asynchronously, and Main waits for its callback before returning.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using CLSCLientLibrary;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            var configurationFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CLSConfiguration.xml");
            var service = CloudLoggerServiceFactory.GetLoggingService("example-app-token", AppName.Qbdt, CLSCLientLibrary.AppContext.Study, configurationFile);
            var basicLogData = new Dictionary<string, string> { { "version", "1.0" } };

            var response = service.LogSync("startup", "Example started", MessageType.Info, basicLogData, new Dictionary<string, string>());
            Console.WriteLine($"LogSync: {response.CLSStatus} {response.Payload}");

            var done = new ManualResetEvent(false);
            var additionalLogData = new Dictionary<string, string> { { "company", "Example Co" }, { "steps", "3" } };
            // The callback prints the asynchronous result and then sets done, which releases the
            // wait below.
            service.LogAsync("shutdown", "Example finished", MessageType.Info, basicLogData, additionalLogData, asyncResponse =>
            {
                Console.WriteLine($"LogAsync: {asyncResponse.CLSStatus} {asyncResponse.Payload}");
                done.Set();
            });
            // Main blocks until the callback signals done or 30 seconds pass, whichever comes
            // first, so the asynchronous entry has a chance to complete before the program ends.
            done.WaitOne(TimeSpan.FromSeconds(30));
        }
    }
}
