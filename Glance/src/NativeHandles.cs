/*
 * Declares opaque fixed-size types for native handles, runtime-host interfaces and engine objects,
 * which managed code uses only by pointer. NativeWindowRegion is public because public Session and
 * Visitor methods take pointers to it. The delegate at the end has the same signature as
 * Session.MaskUIElements, which lets _MaskingInfo hold that method in a variable.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[StructLayout(LayoutKind.Sequential, Size = 44)]
[NativeCppClass]
[UnsafeValueType]
internal struct _Cvtvec
{
    private Int32 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct GMutexLock
{
    private Int64 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct GMutex
{
    private Int64 alignmentMember;
}
/// <summary>
/// These handle types are 4 bytes in size with 4-byte alignment, which their Int32 member provides.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct HDC__
{
    private Int32 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct HINSTANCE__
{
    private Int32 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct HRGN__
{
    private Int32 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct HWND__
{
    private Int32 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct ICLRRuntimeHost
{
    private Int64 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct ICorRuntimeHost
{
    private Int64 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct IUnknown
{
    private Int64 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct ViewerContext
{
    private Int64 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct _Ctypevec
{
    private Int64 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct _SECURITY_ATTRIBUTES
{
    private Int64 alignmentMember;
}
namespace std
{
    /// <summary>
    /// Sixteen bytes with 8-byte alignment. Callers only pass pointers to it through to
    /// NativeEngine and never read its contents.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    public struct NativeWindowRegion
    {
        private Int64 alignmentMember;
    }
}
/// <summary>
/// Bound to Session.MaskUIElements inside the masking callback, where the region pointer is passed
/// on to each Dispatcher group.
/// </summary>
internal unsafe delegate void MaskUIElementsDelegate(std.NativeWindowRegion* windowToRegion, List<UIElement> elements);
