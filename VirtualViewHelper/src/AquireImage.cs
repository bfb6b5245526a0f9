/*
 * Wraps WIA camera selection: the constructor creates a WIA device manager, and Get opens the WIA
 * select-device dialog, limited to camera devices, and keeps the chosen device in a field. Any
 * exception from the dialog goes to MyDebug.Exception, which logs it and sets the shared error
 * code rather than rethrowing.
 */
using System;
using WIA;

namespace VirtualViewHelper
{
    public class AquireImage
    {
        const string wiaFormatTIFF = "{B96B3CB1-0728-11D3-9D7B-0000F81EF32E}";

        DeviceManager deviceManager = null;
        WIA.Device device = null;
        WIA.CommonDialog commonDialog = null;

        public AquireImage()
        {
            MyDebug.Write("> > > AquireImage");
            deviceManager = new WIA.DeviceManager();
        }

        public void Get()
        {
            MyDebug.Write("> > > Get");
            try
            {
                commonDialog = new WIA.CommonDialog();
                // With the last argument true, cancelling the dialog raises a COM error instead of
                // returning null, so a cancel ends up in the catch below and is logged.
                device = commonDialog.ShowSelectDevice(WiaDeviceType.CameraDeviceType, true, true);
            }
            catch (Exception e)
            {
                MyDebug.Exception(e);
            }
        }

        public string Scan()
        {
            MyDebug.Write("> > > Scan");
            string faxFilepath = string.Empty;

            return faxFilepath;
        }
    }
}
