/*
 * Callback signature for WinEvents that SetWinEventHook delivers to the hooking process.
 */
using System;

namespace IEEnhance
{
  internal delegate void WinEventDelegate(IntPtr hWinEventHook, uint eventType, IntPtr hwnd, int idObject, int idChild, uint dwEventThread, uint dwmsEventTime);
}
