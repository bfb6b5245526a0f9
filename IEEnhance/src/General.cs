/*
 * Shared static helpers for the notification-bar announcers and focus handling: debug output,
 * browser and Windows version lookup, a key classifier, and UI Automation checks. The alert
 * handlers store a notification bar handle in lastNotificationHwnd. GetNotificationHwnd consumes
 * that handle once, and AnnounceNotification then speaks the bar's text and button children. The
 * edit checks decide whether an element sits in the address bar or inside an HTML document, using
 * native parent windows or UI Automation ancestors.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WindowEyes;
using UIAutomationClient;
using System.Text;

namespace IEEnhance
{
	internal class General
	{
		/// <summary>
		/// Set by the alert handlers and cleared by every GetNotificationHwnd call, so a stored
		/// handle is used at most once before falling back to a desktop search.
		/// </summary>
		public static IntPtr lastNotificationHwnd = IntPtr.Zero;


		public static void Debug( string str )
		{
			NativeMethods.OutputDebugString( String.Format( "{0}\n", str ) );
		}


		// return the major version number of the installed Internet Explorer
		public static int GetIEVersion()
		{
			// Stays 0 when the control cannot be created or the version cannot be parsed, since
			// any exception is swallowed.
			int value = 0;

			try
			{
				WebBrowser wb = new WebBrowser();

				string version = wb.Version.ToString();

				String[] words = version.Split( new char[] { '.' } );

				// Only the text before the first dot is kept, so a version of the form a.b.c
				// yields a.
				value = Convert.ToInt32( words[ 0 ] );

				wb.Dispose();
				wb = null;
			}
			catch ( Exception ) { }

			return value;
		}


		public static System.Version GetWindowsVersion()
		{
			OperatingSystem os = Environment.OSVersion;
			return os.Version;
		}


		public static bool IsKeyPunctuationOrSpace( int Key )
		{
			// Inclusive ranges: 0x20 alone, 0x60 to 0x6f, and 0xba to 0xe2; for example 0x65
			// returns true and 0x41 returns false.
			if ( Key == 0x20 || ( Key >= 0x60 && Key <= 0x6f ) || ( Key >= 0xba && Key <= 0xe2 ) )
				return true;

			return false;
		}


		public static void PlayPopupSound( int i )
		{
			// A missing PlaySound setting defaults to -1, which counts as enabled; any other
			// stored value mutes the sound.
			if ( Program.weapp[ Program.myINIFile ][ "NotificationBar", "PlaySound", -1 ] == -1 )
				Program.weapp.PlaySound( String.Format( @"{0}\{1}", Program.ci.ScriptPath, "IEEnhance.wav" ) );
		}


		public static IntPtr GetNotificationHwnd()
		{
			IntPtr temp = IntPtr.Zero;

			// A handle left by an alert handler wins; otherwise the desktop's child windows are
			// searched by name, and the result is used only when exactly one match is found.
			if ( lastNotificationHwnd != IntPtr.Zero )
				temp = lastNotificationHwnd;
			else if ( Program.weapp != null )
			{
				Windows notificationBar = Program.weapp.DesktopWindow.Children.FilterByName( "Frame Notification Bar" );

				if ( notificationBar != null )
				{
					if ( notificationBar.Count == 1 )
						temp = new IntPtr( notificationBar.Item( 1 ).Handle );
				}
			}

			// Cleared on every path, so the next call searches again unless another alert stores a
			// fresh handle.
			lastNotificationHwnd = IntPtr.Zero;

			return temp;
		}


		public static void AnnounceNotification()
		{
			string text = String.Empty;

			try
			{
				IntPtr notificationBarHwnd = General.GetNotificationHwnd();

				if ( notificationBarHwnd != IntPtr.Zero )
				{
					IUIAutomationElement notificationBar = Program.client.ElementFromHandle( notificationBarHwnd );

					if ( notificationBar != null )
					{
						List<IUIAutomationCondition> conditions = new List<IUIAutomationCondition>();

						// Each INI flag defaults to -1, meaning enabled; text controls and
						// button-like controls are searched only when their flag is on.
						if ( Program.weapp[ Program.myINIFile ][ "NotificationBar", "SpeakText", -1 ] == -1 )
							conditions.Add( Program.client.CreatePropertyCondition( UIA_PropertyIds.UIA_ControlTypePropertyId, UIA_ControlTypeIds.UIA_TextControlTypeId ) );

						if ( Program.weapp[ Program.myINIFile ][ "NotificationBar", "SpeakButtons", -1 ] == -1 )
						{
							conditions.Add( Program.client.CreatePropertyCondition( UIA_PropertyIds.UIA_ControlTypePropertyId, UIA_ControlTypeIds.UIA_ButtonControlTypeId ) );
							conditions.Add( Program.client.CreatePropertyCondition( UIA_PropertyIds.UIA_ControlTypePropertyId, UIA_ControlTypeIds.UIA_SplitButtonControlTypeId ) );
						}

						IUIAutomationCondition notificationBarCondition = Program.client.CreateOrConditionFromArray( conditions.ToArray() );

						if ( notificationBarCondition != null )
						{
							// Searches the bar and all its descendants for elements matching any
							// one of the enabled control types.
							IUIAutomationElementArray notificationBarElements = notificationBar.FindAll( TreeScope.TreeScope_Subtree, notificationBarCondition );

							if ( notificationBarElements != null )
							{
								for ( int i = 0; i < notificationBarElements.Length; i++ )
								{
									IUIAutomationElement notificationBarElement = notificationBarElements.GetElement( i );
									string AccessKey = notificationBarElement.GetCurrentPropertyValue( UIA_PropertyIds.UIA_AccessKeyPropertyId );
									string Name = notificationBarElement.GetCurrentPropertyValue( UIA_PropertyIds.UIA_NamePropertyId );
									string ItemStatus = notificationBarElement.GetCurrentPropertyValue( UIA_PropertyIds.UIA_ItemStatusPropertyId );

									switch ( notificationBarElement.CurrentControlType )
									{
										case UIA_ControlTypeIds.UIA_TextControlTypeId:
											// Text elements contribute their access key property,
											// not their name, each followed by a comma.
											if ( AccessKey != "" )
												text += String.Format( "{0}, ", AccessKey );
											break;
										case UIA_ControlTypeIds.UIA_ButtonControlTypeId:
										case UIA_ControlTypeIds.UIA_SplitButtonControlTypeId:
											// A button named Save with an empty item status adds
											// "Save , " to the spoken text.
											if ( Name != "" )
												text += String.Format( "{0} {1}, ", Name, ItemStatus );
											break;
									}
								}
							}
						}
					}
				}
			}
			catch ( Exception e )
			{
				// Errors are logged, and whatever text was gathered before the failure is still
				// spoken.
				MyDebug.Exception( e );
			}

			// When nothing was collected, including when no bar was found, a localized fallback
			// message is spoken instead.
			text = ( text == String.Empty ? (string)Program.strings.GetLanguageDictionaryObject( "NO_NOTIFICATION_BAR" ) : text );

			Program.weapp.Speech.Silence();
			Program.weapp.Speech.Speak( text );
		}


		public static IUIAutomationElement GetParentElement( IUIAutomationElement element )
		{
			IUIAutomationElement parentElement = null;

			// Create a condition for edit controls
			IUIAutomationCondition conditionElements = Program.client.CreatePropertyCondition( UIA_PropertyIds.UIA_ControlTypePropertyId, UIA_ControlTypeIds.UIA_EditControlTypeId );

			// Create a tree walker
			IUIAutomationTreeWalker walker = Program.client.CreateTreeWalker( conditionElements );

			if ( element != null )
			{
				// Find the parent element
				parentElement = Program.client.ControlViewWalker.GetParentElement( element );
			}

			return parentElement;
		}


		public static bool IsAddressBarEdit( IUIAutomationElement element )
		{
			Boolean isInAddressBar = false;

			try
			{
				if ( element != null )
				{
					// Uses cached properties, so the element must come from a cache request that
					// includes the native window handle; a failure is logged and yields false.
					if ( element.CachedNativeWindowHandle != IntPtr.Zero )
					{
						IntPtr parentWindowHandle = NativeMethods.GetParent( element.CachedNativeWindowHandle );

						if ( parentWindowHandle != IntPtr.Zero )
						{
							StringBuilder parentClassName = new StringBuilder( 512 );
							NativeMethods.GetClassName( parentWindowHandle, parentClassName, parentClassName.Capacity );

							isInAddressBar = parentClassName.ToString() == "Address Band Root";
						}
					}
				}
			}
			catch ( Exception e )
			{
				MyDebug.Exception( e );
			}

			return isInAddressBar;
		}


		public static bool IsHTMLDocumentEdit( IUIAutomationElement element )
		{
			IUIAutomationTreeWalker walker = null;
			IUIAutomationElement parentElement = null;

			bool isHtmlDocumentEdit = false;

			if ( element != null )
			{
				if ( element.CachedNativeWindowHandle == IntPtr.Zero )
				{
					// Custom windows such as the Streaming Video window do not have a window handle, and will always be within an HTML document
					isHtmlDocumentEdit = true;
				}
				else
				{
					// Access the tree walker
					walker = Program.client.ControlViewWalker;

					if ( walker != null )
					{
						// Checking the parent owner of the focused element to see if it is an IE document
						parentElement = walker.GetParentElementBuildCache( element, UIAFocusEventHandler.cr );

						if ( parentElement != null )
						{
							// Climbs ancestors one level at a time, rebuilding the cache with
							// UIAFocusEventHandler.cr so CachedClassName is available, until the
							// document host class is found or the parent becomes null.
							while ( parentElement != null )
							{
								if ( parentElement.CachedClassName == "Internet Explorer_Server" )
								{
									isHtmlDocumentEdit = true;
									break;
								}

								parentElement = walker.GetParentElementBuildCache( parentElement, UIAFocusEventHandler.cr );
							}
						}
					}
				}
			}

			return isHtmlDocumentEdit;
		}
	}
}
