/*
 * Declares the COM entry points that start the screen-share window, with either a raw callback
 * pointer or an IClientUtil object for telemetry, and that end its session.
 */
using Intuit.FENRIZA.ScreenShare.Interfaces;
using System;
using System.Runtime.InteropServices;

namespace Intuit.FENRIZA.ScreenShare.Interfaces
{
    [Guid("AE2DDD92-90F6-4F2B-8697-67B56CAB1621")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IScreenShareInit
    {
        void Launch(IntPtr TelemetryCallback, string productName, string taxYear, string enviromnment);
        void Launch(IClientUtil clientUtilOb, string productName, string taxYear, string enviromnment);

        void EndSession();
    }
}
