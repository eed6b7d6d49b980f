using System;
using System.Windows;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using _Glance;
using Glance;

namespace _Glance
{
    #region Enums and structs needed for backend API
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
    #endregion
}
