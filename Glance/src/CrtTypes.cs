/*
 * Declares opaque value types for native C and C++ types so that managed code can refer to them,
 * mostly by pointer, with the right size and alignment. None of them exposes any fields. Each
 * one's size comes from StructLayout's Size, and its single private member only fixes the
 * alignment: an Int64 member gives 8-byte alignment and an Int32 member gives 4.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

/// <summary>
/// With Size = 8 and one Int64, the member fills the struct exactly.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct _iobuf
{
    private Int64 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct _ldiv_t
{
    private Int32 alignmentMember;
}
/// <summary>
/// Size = 16 with one Int64 pads the struct out to 16 bytes on an 8-byte boundary.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[UnsafeValueType]
[NativeCppClass]
internal struct _lldiv_t
{
    private Int64 alignmentMember;
}
/// <summary>
/// 36 is a multiple of the 4-byte alignment that the Int32 member gives, so an array of these has a
/// 36-byte stride. An Int64 member would round the stride up to 40.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 36)]
[UnsafeValueType]
[NativeCppClass]
internal struct _s__CatchableType
{
    private Int32 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct _s__RTTIClassHierarchyDescriptor
{
    private Int32 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 36)]
[NativeCppClass]
internal struct _s__RTTICompleteObjectLocator2
{
    private Int32 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 36)]
[NativeCppClass]
[UnsafeValueType]
internal struct _s__RTTIBaseClassDescriptor2
{
    private Int32 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct __std_exception_data
{
    private Int64 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
[UnsafeValueType]
internal struct type_info
{
    private Int64 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 16)]
[UnsafeValueType]
[NativeCppClass]
internal struct __std_type_info_data
{
    private Int64 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct __crt_locale_data_public
{
    private Int64 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct _EXCEPTION_POINTERS
{
    private Int64 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[UnsafeValueType]
internal struct _GUID
{
    private Int32 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 16)]
[UnsafeValueType]
[NativeCppClass]
internal struct __s_GUID
{
    private Int32 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct __crt_locale_pointers
{
    private Int64 alignmentMember;
}
namespace CrtImplementationDetails
{
    /// <summary>
    /// The same opaque pattern, declared inside a namespace rather than at global scope.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct LanguageSupport
    {
        private long alignmentMember;
    }
}
