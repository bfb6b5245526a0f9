/*
 * Declares the Windows calls and structures the helper reaches through P/Invoke and COM interop.
 * They cover the IFilter text-extraction interface with its return codes, flags and chunk
 * structures, a memory IStream factory, IPersistStream, a window-rectangle query, and the
 * spooler's printer-handle and port-monitor calls. The structs use sequential layout, so their
 * field order and sizes must stay exactly as the native definitions.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace VirtualViewHelper
{
    // the Windows functions and types that the helper calls, declared as Windows has them
    static class NativeMethods
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern void OutputDebugString(string lpOutputString);

        /// <summary>
        /// Loads the filter registered for the file's type into ppIUnk. pUnkOuter is only for COM
        /// aggregation and is normally null.
        /// </summary>
        [DllImport("query.dll", CharSet = CharSet.Unicode)]
        public static extern FilterReturnCodes LoadIFilter(string pwcsPath, [MarshalAs(UnmanagedType.IUnknown)] object pUnkOuter, [In, Out, MarshalAs(UnmanagedType.Interface)] ref IFilter ppIUnk);

        /// <summary>
        /// Returns an IStream over a copy of the cbInit bytes of pInit, or null if the stream
        /// cannot be created.
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern IStream SHCreateMemStream(byte[] pInit, uint cbInit);

        /// <summary>
        /// Fills lpRect with the window's bounds in screen coordinates; a false result means the
        /// call failed.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetWindowRect(IntPtr hWnd, ref RECT lpRect);

        /// <summary>
        /// SetLastError lets a false result be explained with Marshal.GetLastWin32Error. Every
        /// handle this opens must be released with ClosePrinter.
        /// </summary>
        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool OpenPrinter(string pPrinterName, out IntPtr phPrinter, ref PrinterDefaults pDefault);

        [DllImport("winspool.drv", SetLastError = true)]
        public static extern bool ClosePrinter(IntPtr hPrinter);

        /// <summary>
        /// The return value only tells whether the call itself succeeded; pdwStatus carries the
        /// port monitor's own status for the named command.
        /// </summary>
        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool XcvDataW(IntPtr hXcv, string pszDataName, IntPtr pInputData, uint cbInputData, out IntPtr pOutputData, uint cbOutputData, out uint pcbOutputNeeded, out uint pdwStatus);

        [ComImport, Guid("89BCB740-6119-101A-BCB7-00DD010655AF"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IFilter
        {
            /// <summary>
            /// PreserveSig returns each HRESULT as a FilterReturnCodes value instead of throwing.
            /// This lets end markers such as FILTER_E_END_OF_CHUNKS and success codes such as
            /// FILTER_S_LAST_TEXT reach the caller.
            /// </summary>
            [PreserveSig]
            FilterReturnCodes Init(FilterInit grfFlags, int cAttributes, IntPtr aAttributes, out FilterFlags pdwFlags);

            [PreserveSig]
            FilterReturnCodes GetChunk(out StatChunk pStat);

            /// <summary>
            /// pcwcBuffer goes in as the buffer size in characters and comes back as the number
            /// written, so awcBuffer's capacity must be at least that size.
            /// </summary>
            [PreserveSig]
            FilterReturnCodes GetText(ref uint pcwcBuffer, [Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder awcBuffer);

            [PreserveSig]
            FilterReturnCodes GetValue(ref IntPtr ppPropValue);
        }

        [ComImport, Guid("00000109-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IPersistStream
        {
            /// <summary>
            /// The methods are in vtable order after IUnknown's, which InterfaceIsIUnknown
            /// supplies, so they must not be reordered.
            /// </summary>
            void GetClassID(out Guid pClassID);

            [PreserveSig]
            int IsDirty();

            void Load(IStream pStm);
        }

        /// <summary>
        /// Backed by uint so that HRESULTs with the high bit set keep their hex values. S_OK and
        /// the FILTER_S codes are successes; the rest are failures.
        /// </summary>
        public enum FilterReturnCodes : uint
        {
            S_OK = 0,
            E_FAIL = 0x80004005,
            FILTER_E_END_OF_CHUNKS = 0x80041700,
            FILTER_E_NO_MORE_TEXT = 0x80041701,
            FILTER_E_NO_MORE_VALUES = 0x80041702,
            FILTER_E_NO_TEXT = 0x80041705,
            FILTER_E_NO_VALUES = 0x80041706,
            FILTER_S_LAST_TEXT = 0x00041709,
            FILTER_S_LAST_VALUES = 0x0004170A,
        }

        /// <summary>
        /// Bit flags that combine with |; for example, IFILTER_INIT_CANON_PARAGRAPHS |
        /// IFILTER_INIT_HARD_LINE_BREAKS is 3.
        /// </summary>
        [Flags]
        public enum FilterInit : uint
        {
            IFILTER_INIT_CANON_PARAGRAPHS = 1,
            IFILTER_INIT_HARD_LINE_BREAKS = 2,
            IFILTER_INIT_CANON_HYPHENS = 4,
            IFILTER_INIT_CANON_SPACES = 8,
            IFILTER_INIT_APPLY_INDEX_ATTRIBUTES = 16,
            IFILTER_INIT_APPLY_OTHER_ATTRIBUTES = 32,
            IFILTER_INIT_INDEXING_ONLY = 64,
            IFILTER_INIT_SEARCH_LINKS = 128,
            IFILTER_INIT_APPLY_CRAWL_ATTRIBUTES = 256,
            IFILTER_INIT_FILTER_OWNED_VALUE_OK = 512,
            IFILTER_INIT_FILTER_AGGRESSIVE_BREAK = 1024,
            IFILTER_INIT_DISABLE_EMBEDDED = 2048,
            IFILTER_INIT_EMIT_FORMATTING = 4096,
        }

        [Flags]
        public enum FilterFlags : uint
        {
            IFILTER_FLAGS_OLE_PROPERTIES = 1,
        }

        public enum ChunkState : uint
        {
            CHUNK_TEXT = 1,
            CHUNK_VALUE = 2,
            CHUNK_FILTER_OWNED_VALUE = 4,
        }

        public enum ChunkBreaktype : uint
        {
            CHUNK_EOP = 3,
        }

        /// <summary>
        /// Must mirror STAT_CHUNK field for field, because GetChunk writes the native struct
        /// straight into it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct StatChunk
        {
            public uint idChunk;
            /// <summary>
            /// A break type that ChunkBreaktype does not name still arrives intact, because the
            /// field is a uint underneath.
            /// </summary>
            public ChunkBreaktype breakType;
            public ChunkState flags;
            public uint locale;
            public FullPropSpec attribute;
            public uint idChunkSource;
            public uint cwcStartSource;
            public uint cwcLenSource;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct FullPropSpec
        {
            public Guid guidPropSet;
            public PropSpec psProperty;
        }

        // PROPSPEC: the kind, then a union of the property id and a name
        [StructLayout(LayoutKind.Sequential)]
        public struct PropSpec
        {
            public uint ulKind;
            public IntPtr lpwstr;

            public uint propid
            {
                // The cast keeps the low 32 bits of the union slot, so an lpwstr of 0x13 gives a
                // propid of 19. The result only means something when ulKind is 1 (PRSPEC_PROPID).
                get { return (uint)lpwstr.ToInt64(); }
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct PropVariant
        {
            public ushort vt;
            public ushort wReserved1;
            public ushort wReserved2;
            public ushort wReserved3;
            public IntPtr p;
            public int p2;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        [Flags]
        public enum PrinterAccess : uint
        {
            ServerAdmin = 0x01,
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct PrinterDefaults
        {
            /// <summary>
            /// Both pointers can be IntPtr.Zero to take the defaults; DesiredAccess sets the rights
            /// the handle is opened with.
            /// </summary>
            public IntPtr pDatatype;
            public IntPtr pDevMode;
            public PrinterAccess DesiredAccess;
        }

        // PORT_DATA_1 of the standard TCP/IP port monitor
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct PortData
        {
            /// <summary>
            /// With ByValTStr, SizeConst counts Unicode characters including the terminator, so a
            /// port name keeps at most 63 characters.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string sztPortName;
            public uint dwVersion;
            public uint dwProtocol;
            public uint cbSize;
            public uint dwReserved;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 49)]
            public string sztHostAddress;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
            public string sztSNMPCommunity;
            public uint dwDoubleSpool;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
            public string sztQueue;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string sztIPAddress;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 540)]
            public byte[] Reserved;
            public uint dwPortNumber;
            public uint dwSNMPEnabled;
            public uint dwSNMPDevIndex;
        }
    }
}
