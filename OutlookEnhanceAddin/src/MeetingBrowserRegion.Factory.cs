// The region's constructor and factory, as VSTO's form region designer writes them.
namespace OutlookEnhanceAddin
{
    partial class MeetingBrowserRegion
    {
        /// <summary>
        /// Passes Globals.Factory to the base, so a region can only be built after
        /// ThisAddIn.Initialize has set it.
        /// </summary>
        public MeetingBrowserRegion(Microsoft.Office.Interop.Outlook.FormRegion formRegion)
            : base(Globals.Factory, formRegion)
        {
            this.InitializeComponent();
        }

        public partial class MeetingBrowserRegionFactory : Microsoft.Office.Tools.Outlook.IFormRegionFactory
        {
            private Microsoft.Office.Tools.Outlook.FormRegionManifest _Manifest;

            public MeetingBrowserRegionFactory()
            {
                // The manifest is created once per factory, and InitializeManifest then fills it
                // in; both steps also need Globals.Factory to be set.
                this._Manifest = Globals.Factory.CreateFormRegionManifest();
                MeetingBrowserRegion.InitializeManifest(this._Manifest, Globals.Factory);
            }

            public Microsoft.Office.Tools.Outlook.FormRegionBase CreateFormRegion(Microsoft.Office.Interop.Outlook.FormRegion formRegion)
            {
                // Each call wraps the given FormRegion in a new region, so no region state is
                // shared between calls.
                return new MeetingBrowserRegion(formRegion);
            }
        }
    }
}
