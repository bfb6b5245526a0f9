/*
 * Declares the WIA device-type values and the common dialog interface whose ShowSelectDevice
 * returns the Device chosen.
 */
using System;
using System.Runtime.InteropServices;

// Managed interop assembly containing definitions of Windows WIA Automation interfaces and classes.

namespace WIA {
    [Guid("E1FCB780-C848-4076-9637-7609156F47A2"), TypeIdentifier("94a0e92d-43c0-494e-ac29-fd45948a5221", "WIA.WiaDeviceType")]
    public enum WiaDeviceType {
        UnspecifiedDeviceType = 0,

        ScannerDeviceType = 1,

        CameraDeviceType = 2,

        VideoDeviceType = 3, 
    }

    [ComImport, Guid("B4760F13-D9F3-4DF8-94B5-D225F86EE9A1"), TypeIdentifier]
    public interface ICommonDialog {
        /// <summary>
        /// With the defaults, callers can omit all three arguments, which then become
        /// UnspecifiedDeviceType and false for both flags.
        /// </summary>
        [DispId(3)] [return: MarshalAs(UnmanagedType.Interface)]
        Device ShowSelectDevice([In] WiaDeviceType DeviceType = WiaDeviceType.UnspecifiedDeviceType, [In] bool AlwaysSelectDevice = false, [In] bool CancelError = false);
    }
}
