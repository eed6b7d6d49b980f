/*
 * Wraps the static visitor functions of NativeEngine. Each wrapper catches any exception and
 * passes it to NativeEngine.HandleException, which only logs it to the debugger. As a result,
 * callers get 0, null or a default value instead of an exception. Native events reach
 * EventHandler, which wraps them in an Event and raises OnEvent. Masking uses one shared
 * _MaskingInfo with no native session, so its callback is registered through
 * NativeEngine.VisitorSetMasker.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Glance
{
    /// <summary>
    /// Glance API.  This object represents the host side of a visitor/presenter session.
    /// </summary>
    public class Visitor
    {
        /// <summary>
        /// A process-wide static event. Subscribers stay attached until they remove themselves.
        /// </summary>
        public static event OnGlanceEvent OnEvent;

        /// <summary>
        /// Shared by every caller. It stays null until the first OnMaskRegion subscription or
        /// SetMaskedElements call creates it, and it is never reset afterwards.
        /// </summary>
        private static _MaskingInfo _maskingInfo = null;

        public static void Pause(bool pause)
        {
            try
            {
                NativeEngine.VisitorPause(pause);
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
        }

        public static void EnableRC(bool enable)
        {
            try
            {
                NativeEngine.VisitorEnableRC(enable);
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
        }

        /// <summary>
        /// A failed native call also returns 0, so a failure cannot be told apart from a real count
        /// of zero.
        /// </summary>
        public static int GetDisplayCount()
        {
            int count = 0;
            try
            {
                count = NativeEngine.VisitorGetDisplayCount();
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
            return count;
        }

        public static int GetMainMonitor()
        {
            int main = 0;
            try
            {
                main = NativeEngine.VisitorGetMainMonitor();
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
            return main;
        }

        public static void IdentifyMonitors()
        {
            try
            {
                NativeEngine.VisitorIdentifyMonitors();
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
        }

        /// <summary>
        /// On failure the default native value, which is zero, is cast to DisplayType.
        /// </summary>
        public static DisplayType GetDisplayType(int n)
        {
            _Glance.DisplayType type = default(_Glance.DisplayType);
            try
            {
                type = NativeEngine.VisitorGetDisplayType(n);
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
            return (DisplayType)type;
        }

        /// <summary>
        /// Copies OnEvent to a local before the null check, so a handler removed between the check
        /// and the call cannot cause a null invocation. With several subscribers, the multicast
        /// call returns only the last handler's bool. With none, the result is false.
        /// </summary>
        protected static bool raise_OnEvent(Event e)
        {
            OnGlanceEvent handler = OnEvent;
            if (handler != null)
            {
                return handler(e);
            }
            return false;
        }

        /// <summary>
        /// Every add re-runs InitMaskingCallback, which builds and registers a fresh callback. A
        /// remove unregisters the callback only when no handler and no masked elements remain.
        /// </summary>
        public static event Session.OnMaskRegionHandler OnMaskRegion
        {
            add
            {
                if (_maskingInfo == null)
                    _maskingInfo = new _MaskingInfo();
                _maskingInfo.onMaskRegion += value;
                _maskingInfo.InitMaskingCallback();
            }
            remove
            {
                if (_maskingInfo != null)
                {
                    _maskingInfo.onMaskRegion -= value;
                    _maskingInfo.CheckRemoveMaskingCallback();
                }
            }
        }

        /// <summary>
        /// A null or empty list clears the masked elements. A non-empty list replaces the previous
        /// set rather than adding to it.
        /// </summary>
        public static void SetMaskedElements(List<UIElement> elements)
        {
            if (_maskingInfo == null)
                _maskingInfo = new _MaskingInfo();
            _maskingInfo.SetMaskedElements(elements);
        }

        /// <summary>
        /// Session.MaskUIElement does not catch exceptions itself, so this wrapper is what keeps
        /// failures from reaching the caller.
        /// </summary>
        public static unsafe void MaskUIElement(std.NativeWindowRegion* windowToRegion, UIElement e)
        {
            try
            {
                Session.MaskUIElement(windowToRegion, e);
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
        }

        public static unsafe void MaskUIElements(std.NativeWindowRegion* windowToRegion, List<UIElement> elements)
        {
            try
            {
                Session.MaskUIElements(windowToRegion, elements);
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
        }

        public static void Init(int groupId, string token, string name, string email, string phone)
        {
            try
            {
                NativeEngine.VisitorInit(groupId, token, name, email, phone);
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
        }

        public static void StartSession()
        {
            try
            {
                NativeEngine.VisitorStartSession();
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
        }

        /// <summary>
        /// Returns default(SessionInfo) if the native call fails.
        /// </summary>
        public static SessionInfo GetSessionInfo()
        {
            SessionInfo info = default(SessionInfo);
            try
            {
                info = NativeEngine.VisitorGetSessionInfo();
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
            return info;
        }

        public static void ShowDisplay(DisplayParams displayParams)
        {
            try
            {
                NativeEngine.VisitorShowDisplay(displayParams);
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
        }

        /// <summary>
        /// Returns null if the native call fails.
        /// </summary>
        public static string GetDisplayName(int n)
        {
            string name = null;
            try
            {
                name = NativeEngine.VisitorGetDisplayName(n);
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
            return name;
        }

        public static void LeaveChildSession(string sessionType)
        {
            try
            {
                NativeEngine.VisitorLeaveChildSession(sessionType);
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
        }

        public static void EndSession()
        {
            try
            {
                NativeEngine.VisitorEndSession();
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
        }

        /// <summary>
        /// Reached from NativeEngine._EventHandler. Unlike raise_OnEvent, this method discards the
        /// handlers' return values. It has no try/catch, so an exception thrown by a handler
        /// propagates back to its caller.
        /// </summary>
        public static unsafe void EventHandler(_Glance.Event* @event)
        {
            Event evt = new Event(@event);

            OnGlanceEvent local = OnEvent;
            if (local != null)
            {
                local(evt);
            }
        }
    }
}
