/*
 * Declares the _Glance types that the Glance layer refers to. Most are opaque fixed-size structs
 * for events, strings, display settings, credentials, sessions, settings and users, each a byte
 * block whose only field sets 8-byte alignment. DisplayType and Action enums are numbered like
 * their Glance twins. Event, the three session types, Settings and User are public; GlanceString,
 * DisplayParams and GlanceCredentials are internal to the assembly.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using _Glance;
using Glance;

namespace _Glance
{
    #region Enums and structs needed for backend API
    /// <summary>
    /// 24 bytes; Glance.OnGlanceEvent receives this block by value, so a handler gets a copy whose
    /// contents it cannot read as fields.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    [NativeCppClass]
    public struct Event
    {
        private Int64 alignmentMember;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct GlanceString
    {
        private Int64 alignmentMember;
    }

    /// <summary>
    /// Inside namespace _Glance, the name DisplayParams resolves to this 48-byte struct rather than
    /// the Glance.DisplayParams class, because the enclosing namespace wins over the using
    /// directive. In a file that only imports both namespaces, an unqualified DisplayParams is
    /// ambiguous.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 48)]
    [NativeCppClass]
    internal struct DisplayParams
    {
        private Int64 alignmentMember;
    }

    [StructLayout(LayoutKind.Sequential, Size = 40)]
    [NativeCppClass]
    internal struct GlanceCredentials
    {
        private Int64 alignmentMember;
    }

    /// <summary>
    /// GlanceSession, GuestSession and HostSession are all 16 bytes but unrelated types; nothing
    /// here converts one to another.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    public struct GlanceSession
    {
        private Int64 alignmentMember;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    public struct GuestSession
    {
        private Int64 alignmentMember;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    public struct HostSession
    {
        private Int64 alignmentMember;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    public struct Settings
    {
        private Int64 alignmentMember;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    public struct User
    {
        private Int64 alignmentMember;
    }

    public enum DisplayType
    {
        Monitor = 0,
        Device = 1,
    }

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
    #endregion
}
