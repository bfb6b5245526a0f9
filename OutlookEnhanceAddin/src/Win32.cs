/*
 * Gives managed code kernel32's OutputDebugString, which sends text to an attached debugger.
 */
using System.Runtime.InteropServices;

namespace OutlookEnhanceAddin
{
	static class Win32
	{
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
		public static extern void OutputDebugString(string lpOutputString);
	}
}
