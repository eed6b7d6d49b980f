/*
 * Declares opaque, fixed-size byte blocks that managed code carries but never looks inside. Each
 * struct has Sequential layout, a Size that sets its byte count, the NativeCppClass attribute, and
 * one private field that only sets alignment. An Int64 field gives 8-byte alignment and an Int32
 * field gives 4. Some blocks also carry UnsafeValueType, marking them as holding an unmanaged
 * buffer. No struct exposes a member, so managed code can copy or pass them but cannot read fields
 * from them.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

/// <summary>
/// 48 bytes with 8-byte alignment; the Int64 field covers only the first 8 bytes and the rest is
/// untyped space.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
internal struct tagMSG
{
    private Int64 alignmentMember;
}
/// <summary>
/// Same 8-byte size as OpaqueBlock8 through OpaqueBlock8D, but a distinct type, so neither can be
/// used in place of the other.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct OpaqueBlock8E
{
    private Int64 alignmentMember;
}
/// <summary>
/// Size sets the byte count separately from the field's 8-byte alignment; this block and several
/// below (52, 62, 66, 68, 70, 81, 85, 89) have sizes that are not multiples of 8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 51)]
[NativeCppClass]
[UnsafeValueType]
internal struct OpaqueBlock51
{
    private Int64 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 52)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueBlock52
{
    private Int64 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 62)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueBlock62
{
    private Int64 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 66)]
[NativeCppClass]
[UnsafeValueType]
internal struct OpaqueBlock66
{
    private Int64 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 68)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueBlock68
{
    private Int64 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 70)]
[NativeCppClass]
[UnsafeValueType]
internal struct OpaqueBlock70
{
    private Int64 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 80)]
[NativeCppClass]
[UnsafeValueType]
internal struct OpaqueBlock80
{
    private Int64 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 81)]
[NativeCppClass]
[UnsafeValueType]
internal struct OpaqueBlock81
{
    private Int64 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 85)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueBlock85
{
    private Int64 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 89)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueBlock89
{
    private Int64 alignmentMember;
}
/// <summary>
/// From here to OpaqueBlock44 the single field is Int32, so these blocks need only 4-byte
/// alignment, and their sizes are all multiples of 4.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct OpaqueBlock20
{
    private Int32 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct _Mbstatet
{
    private Int32 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 12)]
[NativeCppClass]
internal struct OpaqueBlock12
{
    private Int32 alignmentMember;
}
/// <summary>
/// Same 20-byte size and layout as OpaqueBlock20 yet a separate type, so a value of one cannot be
/// assigned to the other.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct OpaqueBlock20B
{
    private Int32 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 36)]
[NativeCppClass]
internal struct OpaqueBlock36
{
    private Int32 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
internal struct OpaqueBlock28
{
    private Int32 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 44)]
[NativeCppClass]
internal struct OpaqueBlock44B
{
    private Int32 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 52)]
[NativeCppClass]
internal struct OpaqueBlock52B
{
    private Int32 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 44)]
[NativeCppClass]
internal struct OpaqueBlock44
{
    private Int32 alignmentMember;
}
/// <summary>
/// Int64 alignment returns for the last three blocks, which are 72, 16 and 16 bytes long.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 72)]
[NativeCppClass]
internal struct _TP_CALLBACK_ENVIRON_V3
{
    private Int64 alignmentMember;
}
/// <summary>
/// Shares size, alignment and attributes with _EVENT_DESCRIPTOR but remains a distinct type.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[UnsafeValueType]
internal struct _EVENT_DATA_DESCRIPTOR
{
    private Int64 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 16)]
[UnsafeValueType]
[NativeCppClass]
internal struct _EVENT_DESCRIPTOR
{
    private Int64 alignmentMember;
}
