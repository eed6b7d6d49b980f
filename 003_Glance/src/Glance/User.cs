using System;

namespace Glance
{
    /// <summary>
    /// Glance User object.  This object represents the user interface for creating and destroying sessions.
    /// </summary>
    public partial class User : Base, IDisposable
    {
        public unsafe _Glance.User* nativeUser;

        public unsafe User()
        {
            nativeUser = Module1.UserCreate();
        }

        private unsafe void OnDestroy()
        {
            if (nativeUser != null)
            {
                Module1.Delete(nativeUser);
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
                Module1.UserAuthenticate(nativeUser);
            }
            catch (Exception ex)
            {
                Module1.HandleException(ex);
            }
        }

        public unsafe bool Authenticated()
        {
            return Module1.UserAuthenticated(nativeUser);
        }

        public unsafe void Logout()
        {
            try
            {
                Module1.UserLogout(nativeUser);
            }
            catch (Exception ex)
            {
                Module1.HandleException(ex);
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
            GC.SuppressFinalize(this);
        }
    }
}
