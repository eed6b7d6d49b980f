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
        public static event OnGlanceEvent OnEvent;

        private static _MaskingInfo _maskingInfo = null;

        public static void Pause(bool pause)
        {
            try
            {
                Module1.VisitorPause(pause);
            }
            catch (Exception ex)
            {
                Module1.HandleException(ex);
            }
        }

        public static void EnableRC(bool enable)
        {
            try
            {
                Module1.VisitorEnableRC(enable);
            }
            catch (Exception ex)
            {
                Module1.HandleException(ex);
            }
        }

        public static int GetDisplayCount()
        {
            int count = 0;
            try
            {
                count = Module1.VisitorGetDisplayCount();
            }
            catch (Exception ex)
            {
                Module1.HandleException(ex);
            }
            return count;
        }

        public static int GetMainMonitor()
        {
            int main = 0;
            try
            {
                main = Module1.VisitorGetMainMonitor();
            }
            catch (Exception ex)
            {
                Module1.HandleException(ex);
            }
            return main;
        }

        public static void IdentifyMonitors()
        {
            try
            {
                Module1.VisitorIdentifyMonitors();
            }
            catch (Exception ex)
            {
                Module1.HandleException(ex);
            }
        }

        public static DisplayType GetDisplayType(int n)
        {
            _Glance.DisplayType type = default(_Glance.DisplayType);
            try
            {
                type = Module1.VisitorGetDisplayType(n);
            }
            catch (Exception ex)
            {
                Module1.HandleException(ex);
            }
            return (DisplayType)type;
        }

        protected static bool raise_OnEvent(Event e)
        {
            OnGlanceEvent handler = OnEvent;
            if (handler != null)
            {
                return handler(e);
            }
            return false;
        }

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

        public static void SetMaskedElements(List<UIElement> elements)
        {
            if (_maskingInfo == null)
                _maskingInfo = new _MaskingInfo();
            _maskingInfo.SetMaskedElements(elements);
        }

        public static unsafe void MaskUIElement(std.NativeWindowRegion* windowToRegion, UIElement e)
        {
            try
            {
                Session.MaskUIElement(windowToRegion, e);
            }
            catch (Exception ex)
            {
                Module1.HandleException(ex);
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
                Module1.HandleException(ex);
            }
        }

        public static void Init(int groupId, string token, string name, string email, string phone)
        {
            try
            {
                Module1.VisitorInit(groupId, token, name, email, phone);
            }
            catch (Exception ex)
            {
                Module1.HandleException(ex);
            }
        }

        public static void StartSession()
        {
            try
            {
                Module1.VisitorStartSession();
            }
            catch (Exception ex)
            {
                Module1.HandleException(ex);
            }
        }

        public static SessionInfo GetSessionInfo()
        {
            SessionInfo info = default(SessionInfo);
            try
            {
                info = Module1.VisitorGetSessionInfo();
            }
            catch (Exception ex)
            {
                Module1.HandleException(ex);
            }
            return info;
        }

        public static void ShowDisplay(DisplayParams displayParams)
        {
            try
            {
                Module1.VisitorShowDisplay(displayParams);
            }
            catch (Exception ex)
            {
                Module1.HandleException(ex);
            }
        }

        public static string GetDisplayName(int n)
        {
            string name = null;
            try
            {
                name = Module1.VisitorGetDisplayName(n);
            }
            catch (Exception ex)
            {
                Module1.HandleException(ex);
            }
            return name;
        }

        public static void LeaveChildSession(string sessionType)
        {
            try
            {
                Module1.VisitorLeaveChildSession(sessionType);
            }
            catch (Exception ex)
            {
                Module1.HandleException(ex);
            }
        }

        public static void EndSession()
        {
            try
            {
                Module1.VisitorEndSession();
            }
            catch (Exception ex)
            {
                Module1.HandleException(ex);
            }
        }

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
