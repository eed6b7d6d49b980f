/*
 * Declares the COM-visible callback a host passes in so the screen-share component can report
 * telemetry as a scenario, a message identifier and a dictionary of key-value details.
 */
using Intuit.FENRIZA.ScreenShare.Helpers;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Web.Script.Serialization;

namespace Intuit.FENRIZA.ScreenShare.Interfaces
{
    [ComVisible(true)]
    [Guid("55AD4D91-858C-4F1B-81C9-4F1C9C02506E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IClientUtil
    {
        void SendTelemetry(
                            string scenario,
                           string messageIdentifier,
                           Dictionary<string, string> keysAndValue);
    }
}
