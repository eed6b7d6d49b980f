/*
 * Reads up to four optional arguments with fixed defaults and hands them to ScreenShareInit.Launch
 * along with one telemetry route: a ClientUtil object that prints each pair, or a native pointer
 * to a delegate that prints the JSON text. It then runs the message loop on the first open form,
 * if any.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Intuit.FENRIZA.ScreenShare;
using Intuit.FENRIZA.ScreenShare.Helpers;
using Intuit.FENRIZA.ScreenShare.Interfaces;

namespace ExampleHost
{
    // The host product's part: launch the screen-share window and print its telemetry.
    public class ClientUtil : IClientUtil
    {
        public void SendTelemetry(string scenario, string messageIdentifier, Dictionary<string, string> keysAndValue)
        {
            Console.WriteLine($"{scenario} {messageIdentifier} {string.Join(", ", keysAndValue.Select(pair => pair.Key + "=" + pair.Value))}");
        }
    }

    public static class Program
    {
        /// <summary>
        /// Kept in a static field so the delegate stays reachable, and the pointer taken from it
        /// stays callable, for the life of the process.
        /// </summary>
        private static readonly TelemetryCallbackDelegate nativeCallback = (scenario, messageIdentifier, valuesJson) =>
            Console.WriteLine($"{scenario} {messageIdentifier} {valuesJson}");

        // Arguments: product, tax year, environment, and "native" to send telemetry through a native callback.
        [STAThread]
        public static void Main(string[] args)
        {
            string product = args.Length > 0 ? args[0] : "QBTOOLSHUB";
            string taxYear = args.Length > 1 ? args[1] : "2024";
            string environment = args.Length > 2 ? args[2] : "E2E";

            var screenShare = new ScreenShareInit();
            // Only the exact lowercase "native" as the fourth argument picks the pointer route.
            if (args.Length > 3 && args[3] == "native")
                screenShare.Launch(Marshal.GetFunctionPointerForDelegate(nativeCallback), product, taxYear, environment);
            else
                screenShare.Launch(new ClientUtil(), product, taxYear, environment);

            // With no open form, Main returns without running a message loop.
            Form window = Application.OpenForms.Cast<Form>().FirstOrDefault();
            if (window != null)
                Application.Run(window);
        }
    }
}
