/*
 * Exposes the screen-share window to COM clients through a single reused ScreenShareHost
 * reference. Each Launch overload builds a new host when none exists or the last one was disposed,
 * then forces its handle, initializes it, starts it with the telemetry channel and shows it.
 * Otherwise Launch reshows and focuses the existing window. EndSession asks a live host to end its
 * SmartLook session.
 */
using Intuit.FENRIZA.ScreenShare.Helpers;
using Intuit.FENRIZA.ScreenShare.Interfaces;
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;

namespace Intuit.FENRIZA.ScreenShare
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IScreenShareInit))]
    [ComVisible(true)]
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public class ScreenShareInit : IScreenShareInit
    {
        /// <summary>
        /// Shared by both Launch overloads and EndSession; a disposed host counts as absent, so the
        /// next Launch replaces it.
        /// </summary>
        private ScreenShareHost screenShareHostObj;
        public void Launch(IntPtr TelemetryCallback, string productName, string taxYear, string environment)
        {
            try
            {
                if (screenShareHostObj == null || screenShareHostObj.IsDisposed)
                {
                    // The first call, or any call after a failed launch disposed the host, builds
                    // a fresh host from the three strings.
                    screenShareHostObj = new ScreenShareHost(productName, taxYear, environment);
                    try
                    {
                        /* Any Winform Controls Myst Be created in UIThread in this case Main Thread*/
                        IntPtr handle = screenShareHostObj.Handle; //Forces creation of the window handle

                        // Init runs only once the handle exists, and Start gets the callback
                        // pointer before Show makes the window visible.
                        screenShareHostObj.Init();
                        screenShareHostObj.TopLevel = true;

                        screenShareHostObj.Start(TelemetryCallback);
                        screenShareHostObj.Show();
                    }
                    catch (Exception ex)
                    {
                        // Disposing the half-built host makes IsDisposed true, so a later Launch
                        // starts over; this overload logs the error and does not rethrow it.
                        screenShareHostObj.Dispose();
                        ILogger logger = Factory.GetInstance<ILogger>();
                        logger.LogError("Error in Launching the Screen Share component - {0}", ex.Message);
                    }
                }
                else
                {
                    // Later calls reuse the live window and bring it back into view instead of
                    // starting another host.
                    screenShareHostObj.Show();
                    screenShareHostObj.Focus();
                }
            }
            catch (Exception)
            {
                /* Exceptions are swallowed so the client code is not affected. */
            }

        }

        public void Launch(IClientUtil clientUtilObj, string productName, string taxYear, string environment)
        {
            try
            {
                if (screenShareHostObj == null || screenShareHostObj.IsDisposed)
                {
                    screenShareHostObj = new ScreenShareHost(productName, taxYear, environment);
                    try
                    {
                        /* Any Winform Controls Myst Be created in UIThread in this case Main Thread*/
                        IntPtr handle = screenShareHostObj.Handle; //Forces creation of the window handle

                        screenShareHostObj.Init();
                        screenShareHostObj.TopLevel = true;

                        // Same steps as the pointer overload, but telemetry goes through the
                        // IClientUtil object.
                        screenShareHostObj.Start(clientUtilObj);
                        screenShareHostObj.Show();
                    }
                    catch (Exception ex)
                    {
                        screenShareHostObj.Dispose();
                        ILogger logger = Factory.GetInstance<ILogger>();
                        logger.LogError("Error in Launching the Screen Share component - {0}", ex.Message);
                        // Unlike the pointer overload, this one rethrows after cleanup and
                        // logging, so COM callers see the failure.
                        throw;
                    }
                }
                else
                {
                    screenShareHostObj.Show();
                    screenShareHostObj.Focus();
                }
            }
            catch (Exception)
            {
                // A bare throw keeps the original stack trace.
                throw;

            }

        }

        public void EndSession()
        {
            try
            {

                // There is nothing to end when no launch succeeded or the host is already
                // disposed.
                if (screenShareHostObj != null && !screenShareHostObj.IsDisposed)
                {
                    screenShareHostObj.EndSmartLookSession();
                }
            }
            catch (Exception ex)
            {
                // Errors here are logged and not propagated, so the caller's exit path carries on.
                ILogger logger = Factory.GetInstance<ILogger>();
                logger.LogError("Error in Ending the session when exit of the product - {0}", ex.Message);
            }
        }
    }
}
