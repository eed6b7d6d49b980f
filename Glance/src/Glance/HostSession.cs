/*
 * Wraps a native host-session handle built from a User's native handle, hands it to the Session
 * base through glanceSession, and deletes it on Dispose.
 */
using System;

namespace Glance
{
    /// <summary>
    /// Glance host session object.  This object represents the host side of a remote control or remote support session.
    /// </summary>
    public partial class HostSession : Session, IDisposable
    {
        /// <summary>
        /// Keeps the managed User reachable for as long as this session is; Dispose does not
        /// dispose it.
        /// </summary>
        protected User user;
        protected unsafe _Glance.HostSession* nativeHostSession;

        protected override unsafe _Glance.GlanceSession* glanceSession() { return (_Glance.GlanceSession*)nativeHostSession; }

        public unsafe HostSession(User user)
        {
            this.user = user;
            // A null user throws here before any native session is created.
            nativeHostSession = NativeEngine.HostSessionCreate(user.nativeUser);
        }

        private unsafe void OnDestroy()
        {
            if (nativeHostSession != null)
            {
                NativeEngine.Delete(nativeHostSession);
                // Nulling the handle keeps a repeated Dispose from deleting it again.
                nativeHostSession = null;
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
