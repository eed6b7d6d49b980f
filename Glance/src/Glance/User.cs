/*
 * Wraps a native user handle created on construction and offers authentication, an authenticated
 * check and logout through it. HostSession builds its native session from this handle, and Dispose
 * deletes it.
 */
using System;

namespace Glance
{
    /// <summary>
    /// Glance User object.  This object represents the user interface for creating and destroying sessions.
    /// </summary>
    public partial class User : Base, IDisposable
    {
        /// <summary>
        /// Read by HostSession's constructor; becomes null after Dispose.
        /// </summary>
        public unsafe _Glance.User* nativeUser;

        public unsafe User()
        {
            nativeUser = NativeEngine.UserCreate();
        }

        private unsafe void OnDestroy()
        {
            if (nativeUser != null)
            {
                NativeEngine.Delete(nativeUser);
                // Clearing the pointer makes a repeated Dispose skip the delete.
                nativeUser = null;
            }
        }

        private void OnFinalize()
        {
            OnDestroy();
        }

        public unsafe void Authenticate()
        {
            try
            {
                NativeEngine.UserAuthenticate(nativeUser);
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
        }

        public unsafe bool Authenticated()
        {
            // Unlike the other calls, this one has no catch, so an exception from the native query
            // reaches the caller.
            return NativeEngine.UserAuthenticated(nativeUser);
        }

        public unsafe void Logout()
        {
            try
            {
                NativeEngine.UserLogout(nativeUser);
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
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
            // Finalization is suppressed because the native handle has already been freed.
            GC.SuppressFinalize(this);
        }
    }
}
