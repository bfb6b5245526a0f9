/*
 * Registers a UI Automation handler for system alert events on the subtree of the window active at
 * construction. For alerts raised by an element of class Frame Notification Bar, it stores that
 * element's native handle in General.lastNotificationHwnd and restarts a timer that plays the
 * popup sound and announces the bar. The constructor needs Program.client and Program.weapp ready,
 * and the finalizer removes the handler.
 */
using System;
using UIAutomationClient;
using WindowEyes;
using BrowseModeEnhance;

namespace IEEnhance
{
	internal class NotificationBarUIA : IUIAutomationEventHandler
	{
		private IntPtr notificationBarHwnd = IntPtr.Zero;
		IUIAutomationElement element;
		private CustomTimer timer;

		public NotificationBarUIA()
		{
			element = Program.client.ElementFromHandle( new IntPtr( Program.weapp.ActiveWindow.Handle ) );

			if ( element != null )
			{
				// The timer is created before the handler is registered and before the direct call
				// below, since both paths use it.
				InitTimer();

				Program.client.AddAutomationEventHandler( UIA_EventIds.UIA_SystemAlertEventId, element, TreeScope.TreeScope_Subtree, null, this );
			
				//  Invoke event handler the first time, so if the Notification Bar is already visible, we will get status messages
				HandleAutomationEvent( element, UIA_EventIds.UIA_SystemAlertEventId );
			}
		}

		~NotificationBarUIA()
		{
			if ( Program.client != null && element != null )
				Program.client.RemoveAutomationEventHandler( UIA_EventIds.UIA_SystemAlertEventId, element, this );
		}


		private void InitTimer()
		{
			timer = new CustomTimer( 500, -1, () =>
			{
				General.PlayPopupSound( 1 );
				General.AnnounceNotification();
			} );
		}


		public void HandleAutomationEvent( IUIAutomationElement element, int eventId )
		{
			try
			{
				if ( eventId == UIA_EventIds.UIA_SystemAlertEventId )
				{
					// The constructor's direct call passes the window element itself, so that call
					// acts only if the window's class name matches.
					if ( element.CurrentClassName == "Frame Notification Bar" )
					{
						General.lastNotificationHwnd = element.CurrentNativeWindowHandle;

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
