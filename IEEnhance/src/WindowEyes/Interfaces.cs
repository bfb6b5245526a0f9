/*
 * Declares local COM interop definitions for a screen-reader automation library: interfaces for
 * registered keys, window collections, shared objects and speech, plus a key-modifier enum and a
 * key-event delegate. Each type carries TypeIdentifier, so the runtime treats it as equivalent to
 * any type with the same GUID or scope and name. Calls go through the dispatch IDs given by
 * DispId.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;


namespace WindowEyes {

	[ComImport, Guid("B43442C2-FB5D-4204-A2E2-1BFA0D10D04A"), TypeIdentifier]
	public interface RegisteredKey {
		[DispId(1001)]              void Unregister();
	}

	/// <summary>
	/// DefaultMember together with DispId(0) on Item makes Item the default dispatch member, so
	/// indexing the collection reaches dispatch ID 0.
	/// </summary>
	[ComImport, DefaultMember("Item"), TypeIdentifier, Guid("ABF05245-9E29-49FF-B6EB-6E8578099578")]
	public interface Windows : IEnumerable {
		int                Count { [DispId(3)]             get; }
		[DispId(0)] [return: MarshalAs(UnmanagedType.Interface)]            Window     Item([In] int index);
		[DispId(1001)] [return: MarshalAs(UnmanagedType.Interface)]            Window     Find([In] int Handle);
		/// <summary>
		/// Optional object parameters are marshalled as VARIANTs, so omitted arguments travel as
		/// missing values.
		/// </summary>
		[DispId(1003)] [return: MarshalAs(UnmanagedType.Interface)]            Windows    FilterByName([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, Optional, MarshalAs(UnmanagedType.Struct)] object FilterMatch, [In, Optional, MarshalAs(UnmanagedType.Struct)] object MatchCase);
	}

	/// <summary>
	/// Get is the default member through DispId(0), so indexing by name calls Get.
	/// </summary>
	[ComImport, DefaultMember("Get"), TypeIdentifier, Guid("8B8674B2-9D28-4968-8666-234AE4229220")]
	public interface _SharedObjects {
		[DispId(0)] [return: MarshalAs(UnmanagedType.IDispatch)]            object     Get([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Timeout);
		[DispId(1001)]              void       Register([In, MarshalAs(UnmanagedType.BStr)] string Name,                                            [In, MarshalAs(UnmanagedType.IDispatch)] object Object);
		[DispId(1002)]              void       Revoke([In, MarshalAs(UnmanagedType.BStr)] string Name);
	}

	[ComImport, Guid("F6344F01-A798-46FE-8736-F321A69F71E6"), TypeIdentifier]
	public interface _Speech {
		[DispId(1001)]              void       Silence();
		[DispId(1002)]              void       Speak([In, MarshalAs(UnmanagedType.BStr)] string Text,                                               [In, Optional, MarshalAs(UnmanagedType.Struct)] object Voice);
	}

	/// <summary>
	/// Values are bit flags combined with OR, for example kmShift | kmControl = 3; without a Flags
	/// attribute, ToString on 3 yields "3".
	/// </summary>
	[TypeIdentifier("9aa48166-4d1c-4c57-b543-4b596c5e1c2f", "WindowEyes.KeyModifiers")]
	public enum KeyModifiers {
		kmNone = 0,
		kmShift = 1,
		kmControl = 2,
		kmAlt = 4,
		kmWindows = 8,
		kmApplication = 16,
		kmInsert = 32,
		kmNumlock = 64,
		kmAltGR = 128,
		kmNumpad = 256
	}

	/// <summary>
	/// Modifers receives the combined KeyModifiers bits for the processed key.
	/// </summary>
	[TypeIdentifier("9aa48166-4d1c-4c57-b543-4b596c5e1c2f", "WindowEyes.KeyEvents_OnKeyProcessedUpEventHandler")]
	public delegate void KeyEvents_OnKeyProcessedUpEventHandler([In] int Key, [In] KeyModifiers Modifers);

}
