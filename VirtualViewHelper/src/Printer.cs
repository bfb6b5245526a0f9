/*
 * Changes the print spooler's port setup. AddMonitorPrinterPort opens the named port monitor
 * through its Xcv interface with server-admin access. It packs a raw-protocol port description
 * into unmanaged memory and sends it as an AddPort request, throwing Win32Exception on failure.
 * ModifyPrinter looks for one named port under a port monitor's registry key and, only if it
 * exists, writes the command, arguments and target printer used by that port.
 */
using System;
using System.Runtime.InteropServices; // DllImport
using System.Text.RegularExpressions; // Regex
using Microsoft.Win32;

namespace VirtualViewHelper
{
    class Printer{
        static public void AddMonitorPrinterPort(string portName, string portType)
        {
            IntPtr hPrinter;
            NativeMethods.PrinterDefaults defaults = new NativeMethods.PrinterDefaults();
            defaults.pDatatype = IntPtr.Zero;
            defaults.pDevMode = IntPtr.Zero;
            defaults.DesiredAccess = NativeMethods.PrinterAccess.ServerAdmin;

            // The leading comma with XcvMonitor opens the monitor itself rather than a printer;
            // this handle is closed in the outer finally.
            if (!NativeMethods.OpenPrinter(",XcvMonitor " + portType, out hPrinter, ref defaults))
            {
                // Win32Exception with no arguments picks up the last Win32 error from the failed
                // call.
                throw new System.ComponentModel.Win32Exception();
            } 
            try
            {
                NativeMethods.PortData portData = new NativeMethods.PortData();

                portData.dwVersion = 1;
                portData.dwProtocol = 1;// Raw Prot(1)
                portData.dwPortNumber = 9100; // PortNumber
                portData.dwReserved = 0; // Reserved; must be 0
                portData.sztPortName = portName; // Name of the port
                portData.sztIPAddress = "172.30.164.15"; //IPAddress
                portData.sztSNMPCommunity = "public"; //Community;
                portData.dwSNMPEnabled = 1; // SNMPEnabled; 1 if TRUE, 0 if FALSE
                portData.dwSNMPDevIndex = 1; // SNMPDevIndex; must be 1

                uint cbOut = 0;
                IntPtr pOutputData;

                // cbSize is measured from the managed layout and stored inside the struct, so the
                // monitor receives the size it was sent.
                uint cbSize = (uint)Marshal.SizeOf(portData);
                portData.cbSize = cbSize;
                IntPtr pIn2 = Marshal.AllocHGlobal((int)cbSize);

                Marshal.StructureToPtr(portData, pIn2, true);
                try
                {
                    // The output size passed is 0, so no output data is expected; the last two out
                    // arguments overwrite cbSize and cbOut after the struct has been sent.
                    if(!NativeMethods.XcvDataW(hPrinter, "AddPort", pIn2, cbSize, out pOutputData, cbOut, out cbSize, out cbOut))
                    {
                        throw new System.ComponentModel.Win32Exception();
                    }
                }
                finally
                {
                    // Freed in finally so the unmanaged copy is released whether or not AddPort
                    // succeeds.
                    MyDebug.Write("\tFREE 3!\n"); Marshal.FreeHGlobal(pIn2);
                }
            }
            finally
            {
                NativeMethods.ClosePrinter(hPrinter);
            }
        }

        public static void ModifyPrinter()
        {
            // Check to see if the printer port exists.
            bool exists = false;
            string printername = "testing:";
            // The Ports key is opened writable; if it is missing the method returns without
            // changes.
            RegistryKey rk = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Print\\Monitors\\Redirected Port\\Ports", true);
            if (rk == null) {
                return;
            }
            string[] names = rk.GetSubKeyNames();
            
            foreach(string name in names) {
                if(name == printername) {
                    rk.Close();
                    // rk now points at the matching port's own key; the parent was closed just
                    // above, and the Close at the end releases this one.
                    rk = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Print\\Monitors\\Redirected Port\\Ports\\" + printername, true);
                    exists = true;
                    break;
                }
            }

            // Set it up.
            if (exists) {
                // Reached only when the port key was found; otherwise rk still holds the parent
                // Ports key and is simply closed.
                rk.SetValue("Arguments", "@C:\\gs\\pdfwrite.txt -sOutputFile=\"d:\\hello.pdf\" -c .setpdfwrite -f -");
                rk.SetValue("Command", "c:\\gs\\bin\\gswin32c.exe");
                rk.SetValue("Delay", 300);
                rk.SetValue("LogFileDebug", 0);
                rk.SetValue("LogFileName", "");
                rk.SetValue("LogFileUse", 0);
                rk.SetValue("Output", 0);
                rk.SetValue("Printer", "Send To Cool Printer");
                rk.SetValue("PrintError", 0);
                rk.SetValue("RunUser", 0);
                rk.SetValue("ShowWindow", 0);
            }

            rk.Close();
        }
    }
}
