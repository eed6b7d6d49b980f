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
                Module1.PresenceVisitorConnect();
            }
            catch (Exception ex)
            {
                Module1.HandleException(ex);
            }
        }

        /// <summary>
        /// Disconnect from presence network.
        /// </summary>
        public static void Disconnect()
        {
            try
            {
                Module1.PresenceVisitorDisconnect();
            }
            catch (Exception ex)
            {
                Module1.HandleException(ex);
            }
        }

        /// <summary>
        /// Signals visibility to the presence network.
        /// </summary>
        public static void SignalVisibility(bool visible)
        {
            try
            {
                Module1.PresenceVisitorSignalVisibility(visible);
            }
            catch (Exception ex)
            {
                Module1.HandleException(ex);
            }
        }
    }
}
