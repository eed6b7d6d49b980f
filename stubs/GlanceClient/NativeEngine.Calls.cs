// Stand-in for the native screen-share client engine that the real Glance assembly links in.
// Plain, in memory: every native object is a small block of unmanaged memory whose state lives here,
// and events reach the wrapper on the engine's own thread through NativeEngine._EventHandler.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Glance;

internal partial class NativeEngine
{
    internal class EngineEvent
    {
        public EventCode code;
        public EventType type;
        public string message;
        public Dictionary<string, string> properties = new Dictionary<string, string>();
    }

    internal class VisitorState
    {
        public int groupId;
        public bool connected;
        public string key = string.Empty;
        public bool rcEnabled;
        public bool paused;
        public string displayName;
        public HashSet<string> childSessions = new HashSet<string>();
    }

    internal static readonly object Lock = new object();
    internal static VisitorState Visitor = new VisitorState();
    private static readonly Dictionary<IntPtr, object> Objects = new Dictionary<IntPtr, object>();
    private static readonly Dictionary<string, string> SettingsStore = new Dictionary<string, string> { { "GlanceServer", "www.glance.net" } };
    private static Settings.DriverStatus driverStatus = Settings.DriverStatus.DriverNotInstalled;
    private static bool presenceConnected;
    private static _MaskingInfo.MaskingCallbackDelegate visitorMasker;
    private static readonly Random random = new Random();
    private static readonly BlockingCollection<EngineEvent> Events = StartEventThread();

    private static BlockingCollection<EngineEvent> StartEventThread()
    {
        var queue = new BlockingCollection<EngineEvent>();
        new Thread(() =>
        {
            foreach (EngineEvent e in queue.GetConsumingEnumerable())
                Deliver(e);
        }) { IsBackground = true, Name = "Glance engine events" }.Start();
        return queue;
    }

    private static unsafe void Deliver(EngineEvent e)
    {
        _Glance.Event* native = New<_Glance.Event>(e);
        try
        {
            _EventHandler(native);
        }
        catch (Exception ex)
        {
            HandleException(ex);
        }
        finally
        {
            Delete(native);
        }
    }

    internal static void Raise(EventCode code, EventType type, string message, params string[] properties)
    {
        var e = new EngineEvent { code = code, type = type, message = message };
        for (int i = 0; i + 1 < properties.Length; i += 2)
            e.properties[properties[i]] = properties[i + 1];
        Events.Add(e);
    }

    // Native objects

    private static unsafe T* New<T>(object state) where T : unmanaged
    {
        IntPtr block = Marshal.AllocHGlobal(sizeof(T));
        lock (Lock) Objects[block] = state;
        return (T*)block;
    }

    private static unsafe T State<T>(void* native)
    {
        lock (Lock) return (T)Objects[(IntPtr)native];
    }

    internal static unsafe void Delete(void* native)
    {
        bool known;
        lock (Lock) known = Objects.Remove((IntPtr)native);
        if (known)
            Marshal.FreeHGlobal((IntPtr)native);
    }

    internal static unsafe int EventGetCode(_Glance.Event* e) { return (int)State<EngineEvent>(e).code; }
    internal static unsafe int EventGetType(_Glance.Event* e) { return (int)State<EngineEvent>(e).type; }
    internal static unsafe string EventGetMessage(_Glance.Event* e) { return State<EngineEvent>(e).message; }
    internal static unsafe IDictionary<string, string> EventGetProperties(_Glance.Event* e) { return State<EngineEvent>(e).properties; }

    // Settings and driver

    internal static unsafe _Glance.Settings* SettingsCreate() { return New<_Glance.Settings>(new object()); }

    internal static unsafe void SettingsSet(_Glance.Settings* s, string name, string value)
    {
        lock (Lock) SettingsStore[name] = value;
    }

    internal static unsafe string SettingsGet(_Glance.Settings* s, string name)
    {
        string value;
        lock (Lock) return SettingsStore.TryGetValue(name, out value) ? value : string.Empty;
    }

    internal static unsafe void SettingsInstall(_Glance.Settings* s) { driverStatus = Settings.DriverStatus.DriverInstalledOK; }
    internal static unsafe void SettingsUninstall(_Glance.Settings* s) { driverStatus = Settings.DriverStatus.DriverNotInstalled; }
    internal static unsafe int SettingsCheckInstall(_Glance.Settings* s) { return (int)driverStatus; }

    // User

    private class UserState { public bool authenticated; }

    internal static unsafe _Glance.User* UserCreate() { return New<_Glance.User>(new UserState()); }
    /// <summary>
    /// Marks the user authenticated at once, with no credentials and no request to any server,
    /// unlike the real engine, which authenticates the user with the Glance service.
    /// </summary>
    internal static unsafe void UserAuthenticate(_Glance.User* u) { State<UserState>(u).authenticated = true; }
    internal static unsafe bool UserAuthenticated(_Glance.User* u) { return State<UserState>(u).authenticated; }
    internal static unsafe void UserLogout(_Glance.User* u) { State<UserState>(u).authenticated = false; }

    // Host and guest sessions: the actions come in pairs (odd turns a state on, the next one off), but for the two starts

    private class SessionState
    {
        public HashSet<_Glance.Action> on = new HashSet<_Glance.Action>();
        public bool ended;
        public bool dimmed;
        public Rectangle gesture;
        public _MaskingInfo.MaskingCallbackDelegate masker;
    }

    internal static unsafe _Glance.HostSession* HostSessionCreate(_Glance.User* user) { return New<_Glance.HostSession>(new SessionState()); }
    internal static unsafe _Glance.GuestSession* GuestSessionCreate() { return New<_Glance.GuestSession>(new SessionState()); }

    private static _Glance.Action StateOf(_Glance.Action action)
    {
        int n = (int)action;
        return n >= (int)_Glance.Action.ActionPause && n % 2 == 1 ? (_Glance.Action)(n - 1) : action;
    }

    internal static unsafe bool SessionCanInvokeAction(_Glance.GlanceSession* s, _Glance.Action action)
    {
        SessionState state = State<SessionState>(s);
        if (state.ended || action == _Glance.Action.ActionNone)
            return false;
        if (action == _Glance.Action.ActionShowDisplay)
            return state.on.Contains(_Glance.Action.ActionStartShow);
        return state.on.Contains(StateOf(action)) != (StateOf(action) == action);
    }

    internal static unsafe void SessionInvokeAction(_Glance.GlanceSession* s, _Glance.Action action)
    {
        if (!SessionCanInvokeAction(s, action))
            return;
        SessionState state = State<SessionState>(s);
        if (StateOf(action) == action)
            state.on.Add(action);
        else
            state.on.Remove(StateOf(action));
        if (action == _Glance.Action.ActionStartShow || action == _Glance.Action.ActionShowDisplay)
            CallMasker(state.masker);
    }

    internal static unsafe void SessionDrawGesture(_Glance.GlanceSession* s, int x, int y, int width, int height, bool fade) { State<SessionState>(s).gesture = new Rectangle(x, y, width, height); }
    internal static unsafe void SessionDimViewer(_Glance.GlanceSession* s, bool dim) { State<SessionState>(s).dimmed = dim; }
    internal static unsafe void SessionEnd(_Glance.GlanceSession* s) { State<SessionState>(s).ended = true; }
    internal static unsafe void SessionSetMasker(_Glance.GlanceSession* s, _MaskingInfo.MaskingCallbackDelegate callback, void* context) { State<SessionState>(s).masker = callback; }

    // Displays: the screens this machine has

    internal static int SessionGetDisplayCount() { return Screen.AllScreens.Length; }
    internal static int SessionGetMainMonitor() { return Array.IndexOf(Screen.AllScreens, Screen.AllScreens.First(screen => screen.Primary)); }
    internal static void SessionIdentifyMonitors() { }
    internal static _Glance.DisplayType SessionGetDisplayType(int n)
    {
        Screen screen = Screen.AllScreens[n];
        return _Glance.DisplayType.Monitor;
    }
    internal static int VisitorGetDisplayCount() { return SessionGetDisplayCount(); }
    internal static int VisitorGetMainMonitor() { return SessionGetMainMonitor(); }
    internal static void VisitorIdentifyMonitors() { }
    internal static _Glance.DisplayType VisitorGetDisplayType(int n) { return SessionGetDisplayType(n); }
    internal static string VisitorGetDisplayName(int n) { return Screen.AllScreens[n].DeviceName; }

    // Masking: the engine asks a kept masker for the regions to hide, in a region map of its own

    internal static unsafe void NativeWindowRegionAdd(std.NativeWindowRegion* map, IntPtr window, int left, int top, int right, int bottom)
    {
        var regions = State<Dictionary<IntPtr, List<Rectangle>>>(map);
        lock (regions)
        {
            if (!regions.ContainsKey(window))
                regions[window] = new List<Rectangle>();
            regions[window].Add(Rectangle.FromLTRB(left, top, right, bottom));
        }
    }

    private static unsafe void CallMasker(_MaskingInfo.MaskingCallbackDelegate masker)
    {
        if (masker == null)
            return;
        std.NativeWindowRegion* map = New<std.NativeWindowRegion>(new Dictionary<IntPtr, List<Rectangle>>());
        try
        {
            masker(map, null);
        }
        finally
        {
            Delete(map);
        }
    }

    internal static unsafe void VisitorSetMasker(_MaskingInfo.MaskingCallbackDelegate callback, void* context) { visitorMasker = callback; }

    // Visitor

    internal static void VisitorInit(int groupId, string token, string name, string email, string phone)
    {
        lock (Lock) Visitor.groupId = groupId;
    }

    internal static void VisitorStartSession()
    {
        string key;
        lock (Lock)
        {
            if (Visitor.groupId <= 0)
            {
                Raise(EventCode.VisitorStartSessionFail, EventType.EventError, $"Could not start a session for group {Visitor.groupId}");
                return;
            }
            // The session key is made up here as a random number from 1000 to 99999 that differs
            // from the last key, and nothing is registered anywhere, unlike the real engine, which
            // starts the visitor session on the Glance service.
            do key = random.Next(1000, 100000).ToString(); while (key == Visitor.key);
            Visitor.connected = true;
            Visitor.key = key;
            Visitor.displayName = VisitorGetDisplayName(VisitorGetMainMonitor());
        }
        CallMasker(visitorMasker);
        Raise(EventCode.VisitorSessionStarted, EventType.EventInfo, "Session started", "sessionkey", key);
    }

    internal static void Disconnect(string reason)
    {
        lock (Lock)
        {
            if (!Visitor.connected)
                return;
            Visitor = new VisitorState { groupId = Visitor.groupId, key = Visitor.key };
        }
        Raise(EventCode.VisitorSessionEnded, EventType.EventInfo, "Session ended", "reason", reason);
    }

    internal static void VisitorEndSession() { Disconnect("1"); }

    internal static SessionInfo VisitorGetSessionInfo()
    {
        lock (Lock)
            return new SessionInfo
            {
                isConnected = Visitor.connected,
                isShowing = Visitor.connected,
                key = Visitor.key,
                rcEnabled = Visitor.rcEnabled,
                isPaused = Visitor.paused,
                displayName = Visitor.displayName,
            };
    }

    internal static void VisitorShowDisplay(DisplayParams displayParams)
    {
        lock (Lock) Visitor.displayName = displayParams.displayName;
        CallMasker(visitorMasker);
    }

    internal static void VisitorLeaveChildSession(string sessionType)
    {
        bool left;
        lock (Lock) left = Visitor.childSessions.Remove(sessionType);
        if (left)
            Raise(EventCode.EventChildSessionEnded, EventType.EventInfo, "Child session ended", "sessiontype", sessionType);
    }

    internal static void VisitorPause(bool pause) { lock (Lock) Visitor.paused = pause; }
    internal static void VisitorEnableRC(bool enable) { lock (Lock) Visitor.rcEnabled = enable; }

    // Presence

    internal static void PresenceVisitorConnect()
    {
        presenceConnected = true;
        Raise(EventCode.EventPresenceConnected, EventType.EventInfo, "Presence connected");
    }

    internal static void PresenceVisitorDisconnect()
    {
        presenceConnected = false;
        Raise(EventCode.EventPresenceDisconnected, EventType.EventInfo, "Presence disconnected");
    }

    internal static void PresenceVisitorSignalVisibility(bool visible)
    {
        if (presenceConnected)
            Raise(EventCode.EventPresenceSignal, EventType.EventInfo, "Visibility signalled", "visible", visible ? "1" : "0");
        else
            Raise(EventCode.EventPresenceSendFail, EventType.EventError, "Presence is not connected");
    }
}
