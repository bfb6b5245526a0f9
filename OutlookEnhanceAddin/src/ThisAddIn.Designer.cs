// The part of ThisAddIn that VSTO generates: the host item and the globals.
namespace OutlookEnhanceAddin
{
	public sealed partial class ThisAddIn : Microsoft.Office.Tools.Outlook.OutlookAddInBase
	{
		internal Microsoft.Office.Interop.Outlook.Application Application;

		protected override void Initialize()
		{
			base.Initialize();
			this.Application = this.GetHostItem<Microsoft.Office.Interop.Outlook.Application>(typeof(Microsoft.Office.Interop.Outlook.Application), "Application");
			Globals.ThisAddIn = this;
			Globals.Factory = this.Factory;
		}

		protected override void FinishInitialization()
		{
			this.InternalStartup();
		}
	}

	internal sealed partial class Globals
	{
		internal static ThisAddIn ThisAddIn;
		internal static Microsoft.Office.Tools.Outlook.Factory Factory;
	}
}
