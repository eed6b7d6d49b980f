/*
 * Defines the public data types callers use with the Glance layer. These are enums for display
 * kinds, event codes, event severities, guest info bits and session actions, plus plain field
 * holders for display, join, start, credential, visitor and session data. A delegate receives
 * events. None of these types holds logic: every member is a public field or an explicit enum
 * value, so a caller fills an object and hands it on. The delegate's argument is the opaque
 * 24-byte _Glance.Event block.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using _Glance;
using System.Windows.Threading;
using System.Threading;
using System.Net.NetworkInformation;

namespace Glance
{
    #region Enums and struct defintions

    /// <summary>
    /// Numbered 0 and 1 to match _Glance.DisplayType member for member, so a numeric cast between
    /// the two enums keeps its meaning.
    /// </summary>
    public enum DisplayType
    {
        Monitor = 0,
        Device = 1,
    }

    /// <summary>
    /// A value type, so assigning it (including through DisplayParams.application) copies the
    /// window handle and the reference to the names string.
    /// </summary>
    public struct AppSelector
    {
        public IntPtr window;
        public string names;
    }

    /// <summary>
    /// A reference type, so StartParams.displayParams starts out null, and reading a field through
    /// it before it is set throws NullReferenceException.
    /// </summary>
    public class DisplayParams
    {
        public string displayName;
        public AppSelector application;
        public float scale;
        public int captureWidth;
        public int captureHeight;
        public bool video;
    }

    /// <summary>
    /// Explicit values run from 0 to 50 with no gaps; the last seven drop the Event prefix but
    /// continue the same sequence.
    /// </summary>
    public enum EventCode
    {
        EventNone = 0,
        EventInvalidParameter = 1,
        EventInvalidState = 2,
        EventLoginSucceeded = 3,
        EventLoginFailed = 4,
        EventPrivilegeViolation = 5,
        EventInvalidWebserver = 6,
        EventUpgradeAvailable = 7,
        EventUpgradeRequired = 8,
        EventCompositionDisabled = 9,
        EventConnectedToSession = 10,
        EventSwitchingToView = 11,
        EventStartSessionFailed = 12,
        EventJoinFailed = 13,
        EventSessionEnded = 14,
        EventFirstGuestSession = 15,
        EventTunneling = 16,
        EventRestartRequired = 17,
        EventConnectionWarning = 18,
        EventClearWarning = 19,
        EventGuestCountChange = 20,
        EventViewerClose = 21,
        EventActionsChange = 22,
        EventDriverInstallError = 23,
        EventRCDisabled = 24,
        EventDeviceDisconnected = 25,
        EventDeviceReconnected = 26,
        EventGesture = 27,
        EventException = 28,
        EventScreenshareInvitation = 29,
        EventMessageReceived = 30,
        EventChildSessionStarted = 31,
        EventChildSessionEnded = 32,
        EventJoinChildSessionFailed = 33,
        EventVisitorInitialized = 34,
        EventPresenceConnected = 35,
        EventPresenceConnectFail = 36,
        EventPresenceShowTerms = 37,
        EventPresenceStartSession = 38,
        EventPresenceSignal = 39,
        EventPresenceBlur = 40,
        EventPresenceSendFail = 41,
        EventPresenceNotConfigured = 42,
        EventPresenceDisconnected = 43,
        VisitorStartSessionFail = 44,
        VisitorSessionStarted = 45,
        VisitorSessionEnded = 46,
        VisitorConnectionExceptionEvent = 47,
        VisitorAgentPasswordNeeded = 48,
        VisitorSwitchAgent = 49,
        VisitorAgentJoinedEvent = 50,
    }

    /// <summary>
    /// Values rise from EventTypeNone at 0 to ErrorFatal at 5.
    /// </summary>
    public enum EventType
    {
        EventTypeNone = 0,
        EventInfo = 1,
        EventWarning = 2,
        EventError = 3,
        EventAssertFail = 4,
        ErrorFatal = 5,
    }

    /// <summary>
    /// Each member is a single bit from 0x200 up to 0x4000, so members combine with |; for example
    /// GuestNameRequired | GuestEmailHidden gives 0x2200, and no member here uses bits below 0x200.
    /// </summary>
    [Flags]
    public enum GuestInfoFlags : uint
    {
        GuestNameRequired = 0x200,
        GuestEmailRequired = 0x400,
        GuestPhoneRequired = 0x800,
        GuestNameHidden = 0x1000,
        GuestEmailHidden = 0x2000,
        GuestPhoneHidden = 0x4000,
    }

    public class JoinParams
    {
        public uint guestID;
        public bool decline;
        public string guestName;
        public string guestPhone;
        public string guestEmail;
        public bool forceTunnel;
        public bool viewerCloseable;
        public bool reportErrors;
    }

    /// <summary>
    /// Matches _Glance.Action value for value, 0 through 13, so a numeric cast maps each action to
    /// its namesake.
    /// </summary>
    public enum Action
    {
        ActionNone = 0,
        ActionStartShow = 1,
        ActionStartView = 2,
        ActionShowDisplay = 3,
        ActionPause = 4,
        ActionUnpause = 5,
        ActionFreeze = 6,
        ActionUnfreeze = 7,
        ActionEnableRemoteControl = 8,
        ActionDisableRemoteControl = 9,
        ActionEnableShowback = 10,
        ActionDisableShowback = 11,
        ActionEnableGestures = 12,
        ActionDisableGestures = 13,
    }

    public class StartParams
    {
        public uint mainCallId;
        /// <summary>
        /// A 16-bit signed count, so values above 32767 cannot be stored.
        /// </summary>
        public short maxGuests;
        public bool show;
        /// <summary>
        /// A plain uint; a GuestInfoFlags combination fits by cast because that enum's underlying
        /// type is uint, e.g. (uint)(GuestNameRequired | GuestPhoneRequired) is 0xA00.
        /// </summary>
        public uint guestInfoFlags;
        public bool encrypt;
        public string key;
        public DisplayParams displayParams;
        public bool requestRC;
        public bool instantJoin;
        public bool forceTunnel;
        public bool viewerCloseable;
        public bool reportErrors;
        public bool persist;
    }

    /// <summary>
    /// A struct, so a default Credentials has null strings and a partnerId of 0.
    /// </summary>
    public struct Credentials
    {
        public string username;
        public uint partnerId;
        public string partnerUserId;
        public string loginkey;
        public string gssnid;
    }

    public class VisitorInitParams
    {
        public string visitorid;
        public string token;
        public string site;
        public int groupid;
        public string name;
        public string email;
        public string phone;
    }

    /// <summary>
    /// A value type whose defaults are 0, false and null; a copy is independent of the value it was
    /// taken from.
    /// </summary>
    public struct SessionInfo
    {
        public uint callId;
        public int nGuests;
        public string glanceAddress;
        public string key;
        public string hostName;
        public bool rcRequested;
        public bool isGuest;
        public bool isReverse;
        public bool rcEnabled;
        public bool sbEnabled;
        public bool gesturesEnabled;
        public bool isPaused;
        public bool isConnected;
        public bool isShowing;
        public bool isViewing;
        public string displayName;
    }

    #endregion

    #region Exposed methods and events

    /// <summary>
    /// The return attribute marshals the bool as a single byte when the delegate crosses to native
    /// code, instead of the four-byte default for bool.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool OnGlanceEvent(Event e);
    #endregion
}
