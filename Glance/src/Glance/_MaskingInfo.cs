/*
 * Holds the masking state for either one Session or, when nativeSession is null, the Visitor. It
 * groups WPF elements by the Dispatcher that owns them. It builds a callback that the native side
 * calls with a window-region pointer and a mask pointer. The callback first passes the mask to
 * onMaskRegion. Then, for each Dispatcher group, it runs Session.MaskUIElements on that
 * Dispatcher's thread through Invoke. The callback is registered and cleared through
 * SessionSetMasker or VisitorSetMasker, depending on nativeSession.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;

namespace Glance
{
    public partial class _MaskingInfo
    {
        public Session session;
        /// <summary>
        /// When this is null, registration goes through the visitor functions instead of a session.
        /// </summary>
        public unsafe _Glance.GlanceSession* nativeSession;
        /// <summary>
        /// Replaced wholesale by SetMaskedElements and never merged. Null means no elements are
        /// masked.
        /// </summary>
        public Dictionary<Dispatcher, List<UIElement>> maskedElements;

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe delegate bool MaskingCallbackDelegate(std.NativeWindowRegion* hwnd, void* mask);
        /// <summary>
        /// This field keeps the registered delegate referenced for as long as this object lives,
        /// until CheckRemoveMaskingCallback sets it to null.
        /// </summary>
        public MaskingCallbackDelegate maskingCallbackDelegate;
        public Session.OnMaskRegionHandler onMaskRegion;

        public unsafe _MaskingInfo() { session = null; nativeSession = null; }
        public unsafe _MaskingInfo(Session session, _Glance.GlanceSession* nativeSession) { this.session = session; this.nativeSession = nativeSession; }

        /// <summary>
        /// For example, three elements where e1 and e2 belong to Dispatcher A and e3 to Dispatcher
        /// B give {A: [e1, e2], B: [e3]}. The new dictionary is built completely before it is
        /// assigned, so the callback sees either the old set or the new one.
        /// </summary>
        public void SetMaskedElements(List<UIElement> elements)
        {
            // Group elements per owner thread
            List<UIElement> list = null;
            if (elements != null && elements.Count > 0)
            {
                Dictionary<Dispatcher, List<UIElement>> newelements = new Dictionary<Dispatcher, List<UIElement>>();
                foreach (UIElement elem in elements)
                {
                    list = null;
                    if (!newelements.TryGetValue(elem.Dispatcher, out list))
                    {
                        list = new List<UIElement>();
                        newelements[elem.Dispatcher] = list;
                    }
                    list.Add(elem);
                }
                this.maskedElements = newelements;
                InitMaskingCallback();
            }
            else
            {
                this.maskedElements = null;
                CheckRemoveMaskingCallback();
            }
        }

        public unsafe void InitMaskingCallback()
        {
            // The handler and the dictionary are read into locals once per call, so a concurrent
            // replacement does not change them partway through. Invoke is synchronous, so the
            // callback returns true only after every group has been masked on its own thread.
            this.maskingCallbackDelegate = (hwnd, mask) =>
            {
                Session.OnMaskRegionHandler handler = this.onMaskRegion;
                if (handler != null)
                    handler((System.IntPtr)mask);
                Dictionary<Dispatcher, List<UIElement>> elements = this.maskedElements;
                if (elements != null)
                {
                    // The region pointer is carried into the inner action as an IntPtr and cast
                    // back to the pointer type there.
                    System.IntPtr region = (System.IntPtr)hwnd;
                    MaskUIElementsDelegate maskElements = Session.MaskUIElements;
                    foreach (KeyValuePair<Dispatcher, List<UIElement>> group in elements)
                        group.Key.Invoke(new System.Action(() => maskElements((std.NativeWindowRegion*)region, group.Value)));
                }
                return true;
            };
            // Each call replaces any previously registered delegate with the new one.
            if (this.nativeSession != null)
                NativeEngine.SessionSetMasker(this.nativeSession, this.maskingCallbackDelegate, null);     // Set the masking callback within the session
            else
                NativeEngine.VisitorSetMasker(this.maskingCallbackDelegate, null);
        }

        /// <summary>
        /// The callback stays registered while either source of masking remains. For example,
        /// removing the last handler while masked elements are still set leaves it active.
        /// </summary>
        public unsafe void CheckRemoveMaskingCallback()
        {
            if (this.onMaskRegion == null && this.maskedElements == null)
            {
                this.maskingCallbackDelegate = null;
                if (this.nativeSession != null)
                    NativeEngine.SessionSetMasker(this.nativeSession, null, null);     // Remove the masking callback within the session
                else
                    NativeEngine.VisitorSetMasker(null, null);
            }
        }
    }
}
