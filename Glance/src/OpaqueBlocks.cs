/*
 * Declares more opaque byte blocks in the same style: Sequential layout with a fixed Size, the
 * NativeCppClass attribute and a lone private Int64 that gives 8-byte alignment. None of them
 * carries UnsafeValueType.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

/// <summary>
/// These three 24-byte blocks and the four 8-byte ones below share a layout yet stay separate
/// types, so one cannot stand in for another.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct OpaqueBlock24B
{
    private Int64 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct OpaqueBlock24C
{
    private Int64 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct OpaqueBlock24
{
    private Int64 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct OpaqueBlock16
{
    private Int64 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct OpaqueBlock8
{
    private Int64 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct OpaqueBlock8B
{
    private Int64 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct OpaqueBlock8C
{
    private Int64 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct OpaqueBlock8D
{
    private Int64 alignmentMember;
}
