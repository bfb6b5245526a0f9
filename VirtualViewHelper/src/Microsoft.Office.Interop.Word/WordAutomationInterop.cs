/*
 * Declares the COM interfaces a caller uses to drive Word and get page images out of it.
 * _Application.Documents.Open yields a Document, and the _Document interface leads through Windows
 * to each Window's Panes, then each Pane's Pages, and each Page returns its image through
 * EnhMetaFileBits. Each member carries its Word dispatch id. The Guid together with TypeIdentifier
 * lets the runtime treat each interface as equivalent to Word's own type with the same GUID. When
 * finished, a caller closes the document with Close and ends the application with Quit.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Collections;
using System.Runtime.CompilerServices;

// Managed interop assembly containing definitions of Microsoft Word interfaces and classes.

namespace Microsoft.Office.Interop.Word {
    [ComImport, CompilerGenerated, Guid("352840A9-AF7D-4CA4-87FC-21C68FDAB3E4"), TypeIdentifier]
    public interface Page {

        object EnhMetaFileBits {
            // The VARIANT result is converted to object, so a caller must cast it to whatever type
            // the value actually holds before using it.
            [DispId(8)] [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }
    }

    [ComImport, CompilerGenerated, TypeIdentifier, Guid("91807402-6C6F-47CD-B8FA-C42FEE8EE924")]
    public interface Pages : IEnumerable {
        int Count {
            [DispId(2)]
            get;
        }

        /// <summary>
        /// Index is an input-only argument passed by value. DispId 0 is the dispatch default
        /// member, which makes this the collection's item accessor.
        /// </summary>
        Page this[[In] int Index] {
            [DispId(0)] [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    [ComImport, Guid("00020960-0000-0000-C000-000000000046"), TypeIdentifier, CompilerGenerated]
    public interface Pane {
        Pages Pages {
            [DispId(19)] [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    [ComImport, TypeIdentifier, DefaultMember("Item"), Guid("0002095F-0000-0000-C000-000000000046"), CompilerGenerated]
    public interface Panes : IEnumerable {
        /// <summary>
        /// DispId -4 is the standard new-enumerator id. The custom marshaler wraps the COM
        /// IEnumVARIANT in a .NET IEnumerator, so foreach works over Panes. With no indexer
        /// declared, enumeration is how a pane is reached.
        /// </summary>
        [DispId(-4)] [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        IEnumerator GetEnumerator();

        int Count {
            [DispId(2)]
            get;
        }
    }

    [ComImport, CompilerGenerated, TypeIdentifier, DefaultMember("Caption"), Guid("00020962-0000-0000-C000-000000000046")]
    public interface Window {
        Panes Panes {
            [DispId(3)] [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    [ComImport, DefaultMember("Item"), TypeIdentifier, Guid("00020961-0000-0000-C000-000000000046"), CompilerGenerated]
    public interface Windows : IEnumerable {
        /// <summary>
        /// This uses the same enumerator pattern as Panes, so windows are visited with foreach.
        /// </summary>
        [DispId(-4)] [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        IEnumerator GetEnumerator();

        int Count {
            [DispId(2)]
            get;
        }
    }

    [ComImport, CompilerGenerated, TypeIdentifier, DefaultMember("Item"), Guid("0002096C-0000-0000-C000-000000000046")]
    public interface Documents : IEnumerable {
        /// <summary>
        /// Every argument is a ref object because the COM method takes VARIANTs by reference. C#
        /// lets callers omit the optional ones on a ComImport interface and passes Type.Missing for
        /// them, so only FileName has to be given.
        /// </summary>
        [DispId(19)] [return: MarshalAs(UnmanagedType.Interface)]
        Document Open(
            [In, MarshalAs(UnmanagedType.Struct)] ref object FileName,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object ConfirmConversions,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object ReadOnly,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object AddToRecentFiles,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object PasswordDocument,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object PasswordTemplate,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object Revert,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object WritePasswordDocument,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object WritePasswordTemplate,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object Format,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object Encoding,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object Visible,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object OpenAndRepair,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object DocumentDirection,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object NoEncodingDialog,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object XMLTransform);
    }

    [ComImport, CompilerGenerated, Guid("00020970-0000-0000-C000-000000000046"), TypeIdentifier, DefaultMember("Name")]
    public interface _Application {
        Documents Documents {
            [DispId(6)] [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// This takes the same optional by-reference VARIANT arguments as Close, and any that are
        /// omitted are passed as missing values.
        /// </summary>
        [DispId(1105)]
        void Quit(
            [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object SaveChanges,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object OriginalFormat,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object RouteDocument);
    }

    [ComImport, Guid("0002096B-0000-0000-C000-000000000046"), CompilerGenerated, TypeIdentifier, DefaultMember("Name")]
    public interface _Document {
        Windows Windows {
            [DispId(34)] [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        bool ShowGrammaticalErrors {
            [DispId(72)]
            get;
            // The getter and setter share DispId 72 because they are the two halves of one
            // dispatch property. [param: In] marks the assigned value as input only.
            [DispId(72)] [param: In]
            set;
        }

        bool ShowSpellingErrors {
            [DispId(73)]
            get;
            [DispId(73)] [param: In]
            set;
        }
        

        [DispId(1105)]
        void Close(
            [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object SaveChanges,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object OriginalFormat,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object RouteDocument);
    }
}
