/*
 * Listens system-wide for alert WinEvents. When one comes from a window of class Frame
 * Notification Bar, it records that handle in General.lastNotificationHwnd and restarts a
 * CustomTimer whose callback plays the popup sound and speaks the bar's contents. The hook is
 * removed and the timer stopped only in the finalizer.
 */
using System;
using WindowEyes;
using BrowseModeEnhance;

namespace IEEnhance
{
	internal class NotificationBarMSAA
	{
		/// <summary>
		/// Kept in a field so the delegate passed to native code is not garbage collected while the
		/// hook is active.
		/// </summary>
		WinEventDelegate winEventDelegate;
		private IntPtr winEventHook = IntPtr.Zero;
		private CustomTimer timer;

		public NotificationBarMSAA()
		{
			winEventDelegate = new WinEventDelegate( WinEventProc );
			winEventHook = NativeMethods.SetWinEventHook( NativeMethods.EVENT_SYSTEM_ALERT, NativeMethods.EVENT_SYSTEM_ALERT, IntPtr.Zero, winEventDelegate, 0, 0, NativeMethods.WINEVENT_OUTOFCONTEXT );

			InitTimer();
		}

		~NotificationBarMSAA()
		{
			NativeMethods.UnhookWinEvent( winEventHook );

			if ( timer != null )
			{
				timer.Stop();
				timer = null;
			}
		}


		private void InitTimer()
		{
			timer = new CustomTimer( 500, -1, () =>
			{
				General.PlayPopupSound( 2 );
				General.AnnounceNotification();
			} );
		}


		private void WinEventProc( IntPtr hWinEventHook, uint eventType, IntPtr hwnd, int idObject, int idChild, uint eventThread, uint eventTime )
		{
			if ( eventType == NativeMethods.EVENT_SYSTEM_ALERT )
			{
				try
				{
					IntPtr mainWindowHwnd = NativeMethods.GetWindow( hwnd, NativeMethods.GetWindow_Cmd.GW_HWNDFIRST );
					System.Text.StringBuilder className = new System.Text.StringBuilder( 100 );
					if ( NativeMethods.GetClassName( hwnd, className, className.Capacity ) != 0 )
					{
						if ( className.ToString() == "Frame Notification Bar" )
						{
							General.lastNotificationHwnd = hwnd;

							// Stopping a running timer before Start leaves just one pending
							// countdown, begun from the latest alert.
							if ( timer.IsRunning )
								timer.Stop();

							timer.Start();
						}
					}
				}
				catch ( Exception e )
				{
					MyDebug.Exception( e );
				}
			}
		}
	}
}
