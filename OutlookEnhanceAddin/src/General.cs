/*
 * Reads Outlook's external-content blocking flag from the current user's registry, and strips
 * images and scripts from HTML when the add-in's INI setting turns images off. Both methods
 * swallow every exception: the flag then falls back to 1, and the HTML is returned as it was.
 */
using Microsoft.Win32;
using System;
using System.Text.RegularExpressions;

namespace OutlookEnhanceAddin
{
	class General
	{
		public static int IsExternalContentBlocked()
		{
			int result = 1;
			try
			{
				string strVersion = Globals.ThisAddIn.Application.Version;
				string[] strVersionParts = strVersion.Split(new Char[] { '.' });
				// Only the first two version parts are used, so "16.0.x.y" opens
				// Software\Microsoft\Office\16.0\Outlook\Options\Mail.
				string strRegPath = @"Software\Microsoft\Office\" + strVersionParts[0] + "."
					+ strVersionParts[1] + @"\Outlook\Options\Mail";

				RegistryKey localKey = Registry.CurrentUser;
				RegistryKey mailKey = localKey.OpenSubKey(strRegPath);
				if (mailKey != null)
				{
					// A missing value yields 1; a value that is not an int makes the cast throw,
					// which leaves result at 1.
					result = (int)mailKey.GetValue("BlockExtContent", 1);
					mailKey.Close();
				}
			}
			catch { }
			return result;
		}

		public static string Sanitize(string html)
		{
            string filename = ThisAddIn.weapp != null ? ThisAddIn.weapp.Profiles.Active.path + "\\OutlookEnhance.ini" : "";
            try
            {
                // ShowImages defaults to 1, so stripping happens only when the setting is
                // explicitly 0.
                if (ThisAddIn.weapp != null && filename != "" && ThisAddIn.weapp[filename]["AddinConfig", "ShowImages", 1] == 0)
                {
                    //Clear out images
                    Regex re = new Regex(@"<img\s*[^>]*alt\s*=\s*""([^""]*)""\s*[^>]*>");
                    // Images with alt text become "[alt]" first, then images with a title become
                    // "[title]", and any remaining img tags are deleted.
                    html = re.Replace(html, "[$1]");
                    re = new Regex(@"<img\s*[^>]*title\s*=\s*""([^""]*)""\s*[^>]*>");
                    html = re.Replace(html, "[$1]");
                    re = new Regex(@"<img\s*[^>]*>");
                    html = re.Replace(html, "");

                    //Clear out scripts
                    re = new Regex("(?s)<script.*?(/>|</script>)");
                    html = re.Replace(html, "[-]");
                }
            }
            catch { }

			return html;
		}
	}
}
