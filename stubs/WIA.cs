// Stand-in for Windows Image Acquisition (WIA's automation library): device selection finds one stand-in camera,
// as a user would choose it in the selection dialog, and prints the choice.
namespace WIA
{
    public class DeviceManager
    {
    }

    public class Device
    {
        public WiaDeviceType Type { get; } = WiaDeviceType.CameraDeviceType;
        public string Name { get; } = "Stand-in camera";
    }

    public class CommonDialog : ICommonDialog
    {
        public Device ShowSelectDevice(WiaDeviceType DeviceType = WiaDeviceType.UnspecifiedDeviceType, bool AlwaysSelectDevice = false, bool CancelError = false)
        {
            var device = new Device();
            if (DeviceType != WiaDeviceType.UnspecifiedDeviceType && DeviceType != device.Type)
            {
                if (CancelError) throw new System.Runtime.InteropServices.COMException("No WIA device of the selected type is available.");
                return null;
            }
            WindowEyes.Host.Print("device selected: " + device.Name + " (" + device.Type + ")");
            return device;
        }
    }
}
