/*
 * Defines the event record handed to handlers and the base class through which subscribers receive
 * it. An Event is built either from a native event handle or directly from values, with everything
 * copied into managed fields. Base passes events to the delegates attached to OnEvent.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Glance
{
    /// <summary>
    /// Glance Event type.
    /// </summary>
    public class Event : IDisposable
    {
        public EventCode code;
        public EventType type;
        public string message;
        public Dictionary<string, string> properties;

        private void OnDestroy()
        {
            IDisposable disposable = properties as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        private void OnFinalize()
        {
            IDisposable disposable = properties as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        public string GetValue(string key)
        {
            // Throws KeyNotFoundException for a key that is not in properties.
            return properties[key];
        }

        internal Event(EventCode c, EventType t, string m)
        {
            code = c; type = t; message = m; properties = new Dictionary<string, string>();
        }

        internal unsafe Event(_Glance.Event* e)
        {
            // The codes are cast to the enums without a range check, so an unknown code becomes an
            // unnamed enum value.
            code = (EventCode)NativeEngine.EventGetCode(e);
            type = (EventType)NativeEngine.EventGetType(e);
            message = NativeEngine.EventGetMessage(e);
            // The properties are copied into a new managed dictionary, so later changes to it do
            // not alter what EventGetProperties returned.
            properties = new Dictionary<string, string>(NativeEngine.EventGetProperties(e));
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

    /// <summary>
    /// Glance Base Interface.
    /// </summary>
    public class Base
    {
        /// <summary>
        /// Glance Event Handler called during a Glance session.
        /// </summary>
        public event delOnGlanceEvent OnEvent;

        /// <summary>
        /// U1 marshals the handler's bool as a single byte when the delegate crosses into native
        /// code.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public delegate bool delOnGlanceEvent(Event e);

        //------------------------------------------------
        // Raise Event methods
        //------------------------------------------------
        protected bool raise_OnEvent(Event e) { delOnGlanceEvent handler = OnEvent; return handler != null ? handler(e) : false; }

        public void FireGlanceEvent(Event e) { delOnGlanceEvent handler = OnEvent; if (handler != null) handler(e); }
    }
}
