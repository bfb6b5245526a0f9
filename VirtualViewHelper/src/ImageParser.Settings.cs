/*
 * Overwrites the image options with values from the Options section of the program's INI file.
 * Each read passes the field's current value as its default, so a missing key leaves the field
 * unchanged. Without an INI file, nothing changes.
 */
using System;

namespace VirtualViewHelper
{
    static partial class ImageParser
    {
        public static void GetSettings()
        {
            if (Program.iniFile != null)
            {
                contrast = Program.iniFile["Options", "Contrast", contrast];
                grayscale = Convert.ToBoolean(Program.iniFile["Options", "Grayscale", grayscale]);
                sizer = Convert.ToDouble(Program.iniFile["Options", "Sizer", sizer]);
                save = Convert.ToBoolean(Program.iniFile["Options", "Save", save]);
                massage = Convert.ToBoolean(Program.iniFile["Options", "Massage", massage]);
            }
        }
    }
}
