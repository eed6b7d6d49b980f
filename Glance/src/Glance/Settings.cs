/*
 * Wraps a native settings handle created on construction. Named string values are read and written
 * through it, and Install, Uninstall and CheckInstall drive driver installation. Set, Get,
 * Install, Uninstall and CheckInstall each catch exceptions and pass them to
 * NativeEngine.HandleException, so when that handler returns, callers get default results instead
 * of exceptions. Dispose deletes the handle and nulls the pointer.
 */
using System;

namespace Glance
{
    /// <summary>
    /// Glance Settings object.  This object represents the Glance Host Settings and Management object.
    /// </summary>
    public partial class Settings : Base, IDisposable
    {
        /// <summary>
        /// These numeric values must match what SettingsCheckInstall returns, because that result
        /// is cast straight into this enum.
        /// </summary>
        public enum DriverStatus
        {
            DriverNotInstalled = 0,
            DriverInstallInProgress = 1,
            DriverInstalledOK = 2,
            DriverInstallRebootRequired = 3,
            DriverInstallFailed = 4
        }

        /// <summary>
        /// This field is public and becomes null after Dispose.
        /// </summary>
        public unsafe _Glance.Settings* nativeSettings;

        public unsafe Settings()
        {
            nativeSettings = NativeEngine.SettingsCreate();
        }

        public unsafe void Set(string name, string value)
        {
            try
            {
                NativeEngine.SettingsSet(nativeSettings, name, value);
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
        }

        public unsafe string Get(string name)
        {
            // Stays null if the native read throws and HandleException returns.
            string value = null;
            try
            {
                value = NativeEngine.SettingsGet(nativeSettings, name);
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
            return value;
        }

        private unsafe void OnDestroy()
        {
            if (nativeSettings != null)
            {
                NativeEngine.Delete(nativeSettings);
                // Nulling lets Dispose run again without a second delete.
                nativeSettings = null;
            }
        }

        private void OnFinalize()
        {
            OnDestroy();
        }

        public unsafe void Install()
        {
            try
            {
                NativeEngine.SettingsInstall(nativeSettings);
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
        }

        public unsafe void Uninstall()
        {
            try
            {
                NativeEngine.SettingsUninstall(nativeSettings);
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
        }

        public unsafe Settings.DriverStatus CheckInstall()
        {
            // This default is returned when the native check throws and the handler returns, so a
            // failed check reads as not installed.
            Settings.DriverStatus kmdrvStatus = Settings.DriverStatus.DriverNotInstalled;
            try
            {
                kmdrvStatus = (Settings.DriverStatus)NativeEngine.SettingsCheckInstall(nativeSettings);
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
            return kmdrvStatus;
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
