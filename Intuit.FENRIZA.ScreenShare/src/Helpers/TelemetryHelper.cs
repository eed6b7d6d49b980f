using Intuit.FENRIZA.ScreenShare.Interfaces;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Web.Script.Serialization;

namespace Intuit.FENRIZA.ScreenShare.Helpers
{
    /// <summary>
    /// Native telemetry callback of the host product: the values come as JSON.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void TelemetryCallbackDelegate(string scenario, string messageIdentifier, string valuesJson);

    public static class TelemetryHelper
    {
        /// <summary>
        /// Sends telemetry through the product's object when it is set, else through its native callback.
        /// </summary>
        public static void SendTelemetryHelper(IClientUtil clientUtil, string scenario, string messageIdentifier, Dictionary<string, string> values, IntPtr callback)
        {
            if (clientUtil != null)
            {
                clientUtil.SendTelemetry(scenario, messageIdentifier, values);
            }
            else if (callback != IntPtr.Zero)
            {
                var send = (TelemetryCallbackDelegate)Marshal.GetDelegateForFunctionPointer(callback, typeof(TelemetryCallbackDelegate));
                send(scenario, messageIdentifier, new JavaScriptSerializer().Serialize(values));
            }
        }
    }
}
