using UIAutomationClient;

namespace IEEnhance
{
	internal class UIAFocusEventHandler
	{
		// the properties that the focus checks read from an element's parents
		public static IUIAutomationCacheRequest cr = CreateCacheRequest();

		private static IUIAutomationCacheRequest CreateCacheRequest()
		{
			IUIAutomationCacheRequest request = Program.client.CreateCacheRequest();
			request.AddProperty( UIA_PropertyIds.UIA_ClassNamePropertyId );
			request.AddProperty( UIA_PropertyIds.UIA_NativeWindowHandlePropertyId );
			return request;
		}
	}
}
