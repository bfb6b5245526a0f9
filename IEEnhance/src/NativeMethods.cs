/*
 * Collects P/Invoke declarations for user32, oleacc and kernel32, with the constants, enums and
 * struct they take, covering window walking, window text, accessible objects, WinEvent hooks and
 * focus and caret lookup.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;

namespace IEEnhance;

internal class NativeMethods {
  public const string IID_Accessible = "{618736e0-3c3d-11cf-810c-00aa00389b71}";
  /// <summary>
  /// Passing 0 as a child ID refers to the accessible object itself rather than to one of its
  /// children.
  /// </summary>
  public const int CHILDID_SELF = 0;
  public enum GetWindow_Cmd : uint {
    GW_HWNDFIRST = 0,
    GW_HWNDLAST = 1,
    GW_HWNDNEXT = 2,
    GW_HWNDPREV = 3,
    GW_OWNER = 4,
    GW_CHILD = 5,
    GW_ENABLEDPOPUP = 6
  }
  /// <summary>
  /// Values after WINDOW are the unsigned 32-bit forms of -1 through -11, e.g. CLIENT 0xFFFFFFFC is
  /// -4.
  /// </summary>
  public enum OBJID : uint {
    WINDOW = 0x00000000,
    SYSMENU = 0xFFFFFFFF,
    TITLEBAR = 0xFFFFFFFE,
    MENU = 0xFFFFFFFD,
    CLIENT = 0xFFFFFFFC,
    VSCROLL = 0xFFFFFFFB,
    HSCROLL = 0xFFFFFFFA,
    SIZEGRIP = 0xFFFFFFF9,
    CARET = 0xFFFFFFF8,
    CURSOR = 0xFFFFFFF7,
    ALERT = 0xFFFFFFF6,
    SOUND = 0xFFFFFFF5,
  }
  public const int WM_GETTEXT = 0x0D;
  public const int WM_GETTEXTLENGTH = 0x0E;
  public const uint EVENT_MIN = 0x00000001;
  public const uint EVENT_MAX = 0x7FFFFFFF;
  public const uint EVENT_SYSTEM_ALERT = 0x0002;
  /// <summary>
  /// With the out-of-context flag the callback runs in the hooking process, so hmodWinEventProc can
  /// be IntPtr.Zero.
  /// </summary>
  public const uint WINEVENT_OUTOFCONTEXT = 0x0000;
  public const uint EM_GETSEL = 0x00B0;
  /// <summary>
  /// rgvarChildren must hold at least cChildren slots; pcObtained reports how many were filled, and
  /// the return value is an HRESULT.
  /// </summary>
  [DllImport("oleacc.dll")]
  public static extern uint AccessibleChildren(Accessibility.IAccessible paccContainer, int iChildStart, int cChildren, [Out, MarshalAs(UnmanagedType.LPArray)] object[] rgvarChildren, out int pcObtained);
  [DllImport("Oleacc.dll")]
  public static extern int AccessibleObjectFromWindow(IntPtr hwnd, uint dwObjectID, ref Guid riid, [MarshalAs(UnmanagedType.IUnknown)] ref object ptr);

  [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
  public static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

  [DllImport("user32.dll", SetLastError = true)]
  public static extern IntPtr GetWindow(IntPtr hWnd, GetWindow_Cmd uCmd);
  [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
  public static extern void OutputDebugString(string lpOutputString);

  /// <summary>
  /// The delegate passed here must stay referenced until UnhookWinEvent, or the garbage collector
  /// can free it while native code still calls it.
  /// </summary>
  [DllImport("user32.dll")]
  public static extern IntPtr SetWinEventHook(uint eventMin, uint eventMax, IntPtr hmodWinEventProc, WinEventDelegate lpfnWinEventProc, uint idProcess, uint idThread, uint dwFlags);

  [DllImport("user32.dll")]
  public static extern bool UnhookWinEvent(IntPtr hWinEventHook);

  [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
  public static extern uint RegisterWindowMessage(string lpString);

  /// <summary>
  /// For WM_GETTEXT, wParam is the buffer size in characters including the terminator, so the
  /// StringBuilder capacity must be at least that.
  /// </summary>
  [DllImport("user32.dll", CharSet = CharSet.Auto)]
  public static extern bool SendMessage(IntPtr hWnd, uint Msg, int wParam, StringBuilder lParam);

  [DllImport("user32.dll", SetLastError = true)]
  public static extern IntPtr SendMessage(int hWnd, int Msg, int wparam, int lparam);

  /// <summary>
  /// With EM_GETSEL the start and end of an edit control's selection come back through the two out
  /// parameters.
  /// </summary>
  [DllImport("user32.dll")]
  public static extern int SendMessage(IntPtr hWnd, uint Msg, out int wParam, out int lParam);
  [DllImport("user32.dll")]
  public static extern bool GetGUIThreadInfo(uint idThread, ref GUITHREADINFO lpgui);

  [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
  public static extern IntPtr GetParent(IntPtr hWnd);

  /// <summary>
  /// cbSize must be set to the struct's byte size before it is passed to GetGUIThreadInfo.
  /// </summary>
  public struct GUITHREADINFO {
    public int cbSize;
    public int flags;
    public IntPtr hwndActive;
    public IntPtr hwndFocus;
    public IntPtr hwndCapture;
    public IntPtr hwndMenuOwner;
    public IntPtr hwndMoveSize;
    public IntPtr hwndCaret;
    public Rectangle rcCaret;
  }
}
