/*
 * Logs exceptions only to an attached debugger and forwards native event callbacks to
 * Visitor.EventHandler.
 */
using System;
using System.Diagnostics;

internal partial class NativeEngine
{
    internal static void HandleException(Exception e)
    {
        Debugger.Log(0, "Glance", string.Concat("Exception:", e.Message));
        Debugger.Log(0, "Glance", e.StackTrace.ToString());
    }

    internal static unsafe void _EventHandler(_Glance.Event* e)
    {
        Glance.Visitor.EventHandler(e);
    }
}
