using System;

namespace Glance
{
    /// <summary>
    /// Presence visitor object.
    /// </summary>
    public class PresenceVisitor
    {
        /// <summary>
        /// Connects to the presence network.
        /// </summary>
        public static void Connect()
        {
            try
            {
                NativeEngine.PresenceVisitorConnect();
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
        }

        /// <summary>
        /// Disconnect from presence network.
        /// </summary>
        public static void Disconnect()
        {
            try
            {
                NativeEngine.PresenceVisitorDisconnect();
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
        }

        /// <summary>
        /// Signals visibility to the presence network.
        /// </summary>
        public static void SignalVisibility(bool visible)
        {
            try
            {
                NativeEngine.PresenceVisitorSignalVisibility(visible);
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
        }
    }
}
