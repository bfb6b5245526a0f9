/*
 * Declares the callback delegate shapes for dialogs, menus and script help, a COM IDispatch
 * binding, and P/Invoke imports from kernel32 and shlwapi gathered in NativeMethods.
 */
namespace BrowseModeEnhance {
	using System;
	using System.Runtime.InteropServices;
	using WindowEyes;

	public delegate bool DialogProc(Dialog dObj, DialogEvent dEvent, string dId, Control dControl, object parm);

	/// <summary>
	/// Each method is PreserveSig, so it returns the raw HRESULT instead of throwing, and its
	/// results come back through out parameters. With InterfaceIsIUnknown, the declaration order
	/// fixes the vtable slots, so these methods must not be reordered.
	/// </summary>
	[ComImport]
	[Guid("00020400-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IDispatch {
		[PreserveSig]
		int GetTypeInfoCount(out int Count);

		[PreserveSig]
		int GetTypeInfo([MarshalAs(UnmanagedType.U4)] int iTInfo, [MarshalAs(UnmanagedType.U4)] int lcid, out System.Runtime.InteropServices.ComTypes.ITypeInfo typeInfo);

		[PreserveSig]
		int GetIDsOfNames(ref Guid riid, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] rgsNames, int cNames, int lcid, [MarshalAs(UnmanagedType.LPArray)] int[] rgDispId);

		[PreserveSig]
		int Invoke(int dispIdMember, ref Guid riid, uint lcid, ushort wFlags, ref System.Runtime.InteropServices.ComTypes.DISPPARAMS pDispParams, out object pVarResult, ref System.Runtime.InteropServices.ComTypes.EXCEPINFO pExcepInfo, out uint pArgErr);
	}

	public delegate bool MenuProc(Menu m, string id);

	public static class NativeMethods {
		/// <summary>
		/// Sends a message to a debugger, if attached.
		/// </summary>
		/// <param name="lpOutputString">The string to send.</param>
		[DllImport("kernel32.dll", SetLastError = false, CharSet = CharSet.Unicode)]
		public static extern void OutputDebugString(string lpOutputString);

		/// <summary>
		/// Used to convert an HLS colour to RGB
		/// </summary>
		[DllImport("shlwapi.dll")]
		public static extern int ColorHLSToRGB(uint H, uint L, uint S);

		/// <summary>
		/// Used to convert an RGB colour to HLS
		/// </summary>
		[DllImport("shlwapi.dll")]
		public static extern void ColorRGBToHLS(uint RGB, ref uint H, ref uint L, ref uint S);

		/// <summary>
		/// The values are distinct powers of two so they combine as flags; for example, Control |
		/// Shift gives 6 and Alt | WinKey gives 9.
		/// </summary>
		private enum KeyModifier {
			None = 0,
			Alt = 1,
			Control = 2,
			Shift = 4,
			WinKey = 8,
		}
	}

	public delegate void ScriptHelpProc();
}
