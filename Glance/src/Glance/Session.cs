using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;

namespace Glance
{
    /// <summary>
    /// Glance session object.  This object represents a base glance session for both host and guest sessions.
    /// </summary>
    public abstract partial class Session : Base
    {
        private _MaskingInfo _maskingInfo;

        protected abstract unsafe _Glance.GlanceSession* glanceSession();

        // Static methods

        /// <summary>
        /// Returns the count of monitors in use by the session.
        /// </summary>
        public static int GetDisplayCount()
        {
            int count = 0;
            try
            {
                count = NativeEngine.SessionGetDisplayCount();
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
            return count;
        }

        /// <summary>
        /// Returns the index of the primary monitor.
        /// </summary>
        public static int GetMainMonitor()
        {
            int main = 0;
            try
            {
                main = NativeEngine.SessionGetMainMonitor();
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
            return main;
        }

        /// <summary>
        /// Displays information on all attached monitors.
        /// </summary>
        public static void IdentifyMonitors()
        {
            try
            {
                NativeEngine.SessionIdentifyMonitors();
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
        }

        /// <summary>
        /// Returns the display type of a monitor given by index.
        /// </summary>
        public static DisplayType GetDisplayType(int n)
        {
            _Glance.DisplayType type = default(_Glance.DisplayType);
            try
            {
                type = NativeEngine.SessionGetDisplayType(n);
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
            return (DisplayType)type;
        }

        // Instance methods

        /// <summary>
        /// Checks if a Glance type action is currently active.
        /// </summary>
        public unsafe bool CanInvokeAction(Action action)
        {
            bool yes = false;
            try
            {
                yes = NativeEngine.SessionCanInvokeAction(glanceSession(), (_Glance.Action)action);
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
            return yes;
        }

        /// <summary>
        /// Invokes a Glance action.
        /// </summary>
        public unsafe void InvokeAction(Action action)
        {
            try
            {
                NativeEngine.SessionInvokeAction(glanceSession(), (_Glance.Action)action);
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
        }

        /// <summary>
        /// Draws a region at position on the remote monitor.
        /// </summary>
        /// <param name="x">The x location of the drawn region.</param>
        /// <param name="y">The y location of the drawn region.</param>
        /// <param name="width">The width of the drawn region.</param>
        /// <param name="height">The height of the drawn region.</param>
        /// <param name="fade">Indicates whether or not the drawn region should fade.</param>
        public unsafe void DrawGesture(int x, int y, int width, int height, bool fade)
        {
            try
            {
                NativeEngine.SessionDrawGesture(glanceSession(), x, y, width, height, fade);
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
        }

        /// <summary>
        /// Darkens the viewer to improve contrast with the gesture.
        /// </summary>
        /// <param name="dim">Indicates whether or not the viewer should darken.</param>
        public unsafe void DimViewer(bool dim)
        {
            try
            {
                NativeEngine.SessionDimViewer(glanceSession(), dim);
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
        }

        /// <summary>
        /// Ends the session.
        /// </summary>
        public unsafe void End()
        {
            try
            {
                NativeEngine.SessionEnd(glanceSession());
            }
            catch (Exception ex)
            {
                NativeEngine.HandleException(ex);
            }
        }

        /// <summary>
        /// Provides the position of the elements to mask during a session.
        /// </summary>
        /// <param name="hrgn">Region of the element to be masked.</param>
        public delegate void OnMaskRegionHandler(IntPtr hrgn);

        /// <summary>
        /// Provides the position of the elements to mask during a session.
        /// </summary>
        public unsafe event OnMaskRegionHandler OnMaskRegion
        {
            add
            {
                if (_maskingInfo == null)
                    _maskingInfo = new _MaskingInfo(this, glanceSession());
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
        /// Set a list of masked Win32 or WPF UI elements.
        /// </summary>
        /// <param name="elements">The elements to mask.</param>
        public unsafe void SetMaskedElements(List<UIElement> elements)
        {
            if (_maskingInfo == null)
                _maskingInfo = new _MaskingInfo(this, glanceSession());
            _maskingInfo.SetMaskedElements(elements);
        }

        /// <summary>
        /// Adds the on-screen rectangle of a UI element to the region of its window.
        /// </summary>
        public static unsafe void MaskUIElement(std.NativeWindowRegion* windowToRegion, UIElement elem)
        {
            HwndSource source = PresentationSource.FromVisual(elem) as HwndSource;
            if (source == null || !elem.IsVisible)
                return;
            Point topLeft = elem.PointToScreen(new Point(0, 0));
            Point bottomRight = elem.PointToScreen(new Point(elem.RenderSize.Width, elem.RenderSize.Height));
            NativeEngine.NativeWindowRegionAdd(windowToRegion, source.Handle, (int)topLeft.X, (int)topLeft.Y, (int)bottomRight.X, (int)bottomRight.Y);
        }

        /// <summary>
        /// Set a masked UI element with a specific window handle.
        /// </summary>
        public static unsafe void MaskUIElements(std.NativeWindowRegion* windowToRegion, List<UIElement> elements)
        {
            foreach (UIElement elem in elements)
                MaskUIElement(windowToRegion, elem);
        }
    }
}
