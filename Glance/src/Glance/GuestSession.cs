/*
 * Wraps a native guest-session handle that is created on construction, hands it to the Session
 * base through glanceSession, and deletes it when disposed.
 */
using System;

namespace Glance
{
    /// <summary>
    /// Glance guest session object.  This object represents the guest side of a remote control or remote support session.
    /// </summary>
    public partial class GuestSession : Session, IDisposable
    {
        protected unsafe _Glance.GuestSession* nativeGuestSession;

        /// <summary>
        /// Gives Session the guest handle as its generic session type; after disposal this returns
        /// null.
        /// </summary>
        protected override unsafe _Glance.GlanceSession* glanceSession() { return (_Glance.GlanceSession*)nativeGuestSession; }

        public unsafe GuestSession()
        {
            nativeGuestSession = NativeEngine.GuestSessionCreate();
        }

        private unsafe void OnDestroy()
        {
            if (nativeGuestSession != null)
            {
                NativeEngine.Delete(nativeGuestSession);
                // Clearing the pointer turns a second Dispose into a no-op instead of deleting the
                // same handle twice.
                nativeGuestSession = null;
            }
        }

        private void OnFinalize()
        {
            OnDestroy();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                OnDestroy();
            }
            else
            {
                OnFinalize();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
