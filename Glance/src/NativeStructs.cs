/*
 * Declares more opaque native types, each sized by StructLayout's Size and aligned by its single
 * private member. The engine types and two variant types come first, and assorted runtime and
 * Windows types follow. The variant types nest further types inside themselves. A nested type is
 * only a declaration, not an instance field, so it adds nothing to the size of the outer struct.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

#region Native engine types
/// <summary>
/// The three engine types are 104, 72 and 16 bytes, all on 8-byte boundaries.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 104)]
[NativeCppClass]
[UnsafeValueType]
internal struct GError
{
    private Int64 alignmentMember;
}

[StructLayout(LayoutKind.Sequential, Size = 72)]
[NativeCppClass]
[UnsafeValueType]
internal struct GStr
{
    private Int64 alignmentMember;
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct GRefCountObj
{
    private Int64 alignmentMember;
}
#endregion

/// <summary>
/// Twenty-four bytes with 8-byte alignment. The nested types below do not change this size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct tagVARIANT
{
    private Int64 alignmentMember;
    /// <summary>
    /// This uses explicit layout, but with a single member at FieldOffset(0) it places that member
    /// at the start, just as sequential layout would.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 24)]
    [UnsafeValueType]
    [NativeCppClass]
    internal struct VariantLayoutTwo
    {
        [FieldOffset(0)]
        private Int64 alignmentMember;
        /// <summary>
        /// Each level of nesting repeats the pattern with its own Size: 24 bytes here and 16 bytes
        /// for the core and leaf types below.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 24)]
        [NativeCppClass]
        internal struct VariantLayoutTwoInner
        {
            private Int64 alignmentMember;
            [StructLayout(LayoutKind.Explicit, Size = 16)]
            [NativeCppClass]
            internal struct VariantLayoutTwoInnerCore
            {
                [FieldOffset(0)]
                private Int64 alignmentMember;
                [StructLayout(LayoutKind.Sequential, Size = 16)]
                [NativeCppClass]
                internal struct VariantLayoutTwoInnerCoreLeaf
                {
                    private Int64 alignmentMember;
                }
            }
        }
    }
    /// <summary>
    /// This has the same shape and sizes as VariantLayoutTwo.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 24)]
    [UnsafeValueType]
    [NativeCppClass]
    internal struct VariantLayoutOne
    {
        [FieldOffset(0)]
        private Int64 alignmentMember;
        [StructLayout(LayoutKind.Sequential, Size = 24)]
        [NativeCppClass]
        internal struct VariantLayoutOneInner
        {
            private Int64 alignmentMember;
            [StructLayout(LayoutKind.Explicit, Size = 16)]
            [NativeCppClass]
            internal struct VariantLayoutOneInnerCore
            {
                [FieldOffset(0)]
                private Int64 alignmentMember;
                [StructLayout(LayoutKind.Sequential, Size = 16)]
                [NativeCppClass]
                internal struct VariantLayoutOneInnerCoreLeaf
                {
                    private Int64 alignmentMember;
                }
            }
        }
    }
    /// <summary>
    /// The third variant layout repeats the same 24, 24, 16 and 16 byte nesting.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 24)]
    [UnsafeValueType]
    [NativeCppClass]
    internal struct VariantLayoutThree
    {
        [FieldOffset(0)]
        private Int64 alignmentMember;
        [StructLayout(LayoutKind.Sequential, Size = 24)]
        [NativeCppClass]
        internal struct VariantLayoutThreeInner
        {
            private Int64 alignmentMember;
            [StructLayout(LayoutKind.Explicit, Size = 16)]
            [NativeCppClass]
            internal struct VariantLayoutThreeInnerCore
            {
                [FieldOffset(0)]
                private Int64 alignmentMember;
                [StructLayout(LayoutKind.Sequential, Size = 16)]
                [NativeCppClass]
                internal struct VariantLayoutThreeInnerCoreLeaf
                {
                    private Int64 alignmentMember;
                }
            }
        }
    }
}
/// <summary>
/// Follows the same nesting as tagVARIANT but one level shallower, because the core types have no
/// leaf type inside them.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct tagPROPVARIANT
{
    private Int64 alignmentMember;
    [StructLayout(LayoutKind.Explicit, Size = 24)]
    [UnsafeValueType]
    [NativeCppClass]
    internal struct PropVariantLayoutOne
    {
        [FieldOffset(0)]
        private Int64 alignmentMember;
        [StructLayout(LayoutKind.Sequential, Size = 24)]
        [NativeCppClass]
        internal struct PropVariantLayoutOneInner
        {
            private Int64 alignmentMember;
            [StructLayout(LayoutKind.Explicit, Size = 16)]
            [NativeCppClass]
            internal struct PropVariantLayoutOneInnerCore
            {
                [FieldOffset(0)]
                private Int64 alignmentMember;
            }
        }
    }
    /// <summary>
    /// This has the same sizes as PropVariantLayoutOne: 24 bytes for the outer and inner types and
    /// 16 bytes for the core.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 24)]
    [UnsafeValueType]
    [NativeCppClass]
    internal struct PropVariantLayoutTwo
    {
        [FieldOffset(0)]
        private Int64 alignmentMember;
        [StructLayout(LayoutKind.Sequential, Size = 24)]
        [NativeCppClass]
        internal struct PropVariantLayoutTwoInner
        {
            private Int64 alignmentMember;
            [StructLayout(LayoutKind.Explicit, Size = 16)]
            [NativeCppClass]
            internal struct PropVariantLayoutTwoInnerCore
            {
                [FieldOffset(0)]
                private Int64 alignmentMember;
            }
        }
    }
    /// <summary>
    /// The third PROPVARIANT layout repeats the same sizes again.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 24)]
    [UnsafeValueType]
    [NativeCppClass]
    internal struct PropVariantLayoutThree
    {
        [FieldOffset(0)]
        private Int64 alignmentMember;
        [StructLayout(LayoutKind.Sequential, Size = 24)]
        [NativeCppClass]
        internal struct PropVariantLayoutThreeInner
        {
            private Int64 alignmentMember;
            [StructLayout(LayoutKind.Explicit, Size = 16)]
            [NativeCppClass]
            internal struct PropVariantLayoutThreeInnerCore
            {
                [FieldOffset(0)]
                private Int64 alignmentMember;
            }
        }
    }
}
/// <summary>
/// Sixty-four bytes. The nested EHParameters type is declared public, but it is reachable only as
/// far as this internal struct is.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 64)]
[NativeCppClass]
internal struct EHExceptionRecord
{
    private Int64 alignmentMember;
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [NativeCppClass]
    [CLSCompliant(false)]
    public struct EHParameters
    {
        private Int64 alignmentMember;
    }
}
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct _Collvec
{
    private Int64 alignmentMember;
}
/// <summary>
/// The Int32 member gives 4-byte alignment, so this 56-byte struct is not padded any further.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 56)]
[NativeCppClass]
[UnsafeValueType]
internal struct tagTEXTMETRICA
{
    private Int32 alignmentMember;
}
/// <summary>
/// Twenty-eight bytes on a 4-byte boundary. An Int64 member would round it up to 32.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
internal struct _s__ThrowInfo
{
    private Int32 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 48)]
[UnsafeValueType]
[NativeCppClass]
internal struct _stat64i32
{
    private Int64 alignmentMember;
}
/// <summary>
/// A size of 60 is not a multiple of 8, so the Int32 member keeps the array stride at 60 rather
/// than 64.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 60)]
[NativeCppClass]
[UnsafeValueType]
internal struct tagTEXTMETRICW
{
    private Int32 alignmentMember;
}
/// <summary>
/// Sixteen bytes with 4-byte alignment.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[UnsafeValueType]
[NativeCppClass]
internal struct tagRECT
{
    private Int32 alignmentMember;
}
[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
[UnsafeValueType]
internal struct stat
{
    private Int64 alignmentMember;
}
/// <summary>
/// At 152 bytes, this is the largest of these types, on an 8-byte boundary.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 152)]
[NativeCppClass]
internal struct lconv
{
    private Int64 alignmentMember;
}
