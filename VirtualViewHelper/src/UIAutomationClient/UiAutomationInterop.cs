using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

// Managed interop assembly containing definitions of Windows UI Automation interfaces.

namespace UIAutomationClient {
    /// <summary>
    /// Field order and packing must match the Win32 RECT layout. Right and bottom are edges, not
    /// sizes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4), TypeIdentifier("944de083-8fb8-45cf-bcb7-c477acb2f897", "UIAutomationClient.tagRECT")]
    public struct tagRECT {
        public int left;

        public int top;

        public int right;

        public int bottom;
    }
}
