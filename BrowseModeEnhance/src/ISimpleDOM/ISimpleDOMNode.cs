/*
 * Binds the ISimpleDOMNode COM interface by vtable position, so the declaration order of its
 * members matters.
 */
namespace ISimpleDOM {
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	[ComImport]
	[TypeIdentifier]
	[Guid("1814CEEB-49E2-407F-AF99-FA755A7D2607")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ISimpleDOMNode {
		ushort get_nodeInfo([MarshalAs(UnmanagedType.BStr)] out string nodeName, out short nameSpaceID, [MarshalAs(UnmanagedType.BStr)] out string nodeValue, out uint numChildren, out uint uniqueID);

		/// <summary>
		/// Fills the vtable slots between get_nodeInfo and get_childAt; without it, get_childAt
		/// would bind to the wrong slot.
		/// </summary>
		void _VtblGap1_10();

		[return: MarshalAs(UnmanagedType.Interface)]
		ISimpleDOMNode get_childAt([In]uint childIndex);

		string innerHTML {
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}
	}
}
