/*
 * Declares the WindowEyes application interface, from which a client reaches the desktop Window,
 * SharedObjects, per-file IniFile objects and ScreenRectangle objects.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;

// Managed interop assembly containing definitions of Window-Eyes OAS interfaces.

namespace WindowEyes {
    [ComImport, CompilerGenerated, TypeIdentifier, Guid("5E437833-ECC1-46EE-AAD6-0DE913811D3E")]
    public interface _Application {
        Window DesktopWindow {
            [DispId(33)] [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        SharedObjects SharedObjects {
            [DispId(34)] [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// IndexerName exposes this indexer under the name IniFile in metadata and to late binding.
        /// In C#, app[name] returns the IniFile for that file name, which is sent as a BSTR.
        /// </summary>
        [IndexerName("IniFile")]
        IniFile this[[In, MarshalAs(UnmanagedType.BStr)] string @file] {
            [DispId(42)] [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(1009)] [return: MarshalAs(UnmanagedType.Interface)]
        ScreenRectangle ScreenRectangle([In] int Left, [In] int Top, [In] int Right, [In] int Bottom);
    }
}
