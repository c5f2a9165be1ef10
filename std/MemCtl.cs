/*
 * Declares a 24-byte sequential struct whose pointer-based copy and destroy helpers hand their
 * work to Module1 routines.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    [NativeCppClass]
    [UnsafeValueType]
    internal struct ar
    {
        [SpecialName]
        public static unsafe void CopyConstruct(ar* _0, ar* _1)
        {
            *(int*)((nint)_0 + (nint)16) = 0;
            *(int*)((nint)_0 + (nint)20) = 0;
            // The destination's ints at byte offsets 16 and 20 are zeroed before ayo and ayn run.
            Module1.ayo(_0, false, 0u);
            Module1.ayn(_0, _1, 0u, uint.MaxValue);
        }

        [SpecialName]
        public static unsafe void Destruct(ar* _0)
        {
            // Calls the same ayo routine as CopyConstruct, but passes true instead of false.
            Module1.ayo(_0, true, 0u);
        }
    }
}
