/*
 * A saved placemarker ties a browse-mode position (Path) to a hotkey slot and to either one page
 * URL or a domain, through AppliesTo plus Value. The public read/write properties are what
 * XmlSerializer persists in Placemarkers. Webpage and Domain have no setter, so they are not
 * serialized and are read live from the focused window. Name is served from a cache that it fills
 * from the current element when it is empty. MatchesWebpageOrDomain decides which placemarkers
 * apply to a URL, and Navigate moves browse mode to Path.
 */
using System;
using System.Linq;
using WindowEyes;
using ISimpleDOM;
using mshtml;
using System.Reflection;

namespace BrowseModeEnhance
{
    public class Placemarker
    {
        /// <summary>
        /// A name taken from element text is cut to at most this many characters.
        /// </summary>
        private const int MAX_NAME_LENGTH = 25;
        private string cachedName = string.Empty;

        public Placemarker()
        {
        }

        /// <summary>
        /// Multi-line listing separated by "\n", useful for debug output.
        /// </summary>
        public override string ToString()
        {
            return string.Format("name: {0}\nid: {1}\napplies to: {2}\nvalue: {3}\npath: {4}\n", this.Name, this.HotkeyID, this.AppliesTo, this.Value, this.Path);
        }

        public int ID { get; set; }
        public int HotkeyID { get; set; }
        /// <summary>
        /// Looks anything up only while the cache is empty, so a name that was set or derived
        /// earlier sticks. The lookup uses the browse-mode element current at the moment of the
        /// read. For example, 40 characters of text give the first 25, and 10 characters give all
        /// 10.
        /// </summary>
        public string Name
        {
            get
            {
                try
                {
                    if (string.IsNullOrEmpty(cachedName))
                    {
                        BrowseMode2 bMode = Program.myWindowEyes.FocusedWindow.BrowseMode2;
                        if (bMode != null)
                        {

                            BrowseModeElement domElement = bMode.CurrentElement;
                            if (domElement != null)
                            {
                                Element e = new Element(domElement);

                                ElementText et = new ElementText(e);
                                if (et != null)
                                {
                                    int length = et.value.Length;

                                    if (et.value.Length > 0)
                                    {
                                        cachedName = et.value.Substring(0, length > Placemarker.MAX_NAME_LENGTH ? Placemarker.MAX_NAME_LENGTH : length);
                                    }
                                    else
                                    {
                                        // no text, perhaps an image? Use the alt text
                                        ElementImage ei = new ElementImage(e);
                                        if (ei != null)
                                        {
                                            MyDebug.DumpObject(ei);
                                            cachedName = ei.text;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged, and whatever is cached, possibly empty, is returned.
                    MyDebug.Exception(ex);
                }
                return cachedName;
            }

            set
            {
                cachedName = value;
            }
        }

        public Enums.pmAppliesTo AppliesTo { get; set; }
        
        public string Value { get; set; }

        public string Path { get; set; }

        /// <summary>
        /// Same value as General.GetCurrentUrl, read live.
        /// </summary>
        public string Webpage
        {
            get
            {
                string currentUrl = string.Empty;

                BrowseMode2 bMode = Program.myWindowEyes.FocusedWindow.BrowseMode2;

                if (bMode != null)
                {
                    currentUrl = General.MassageUrl(bMode.Url);
                }

                return currentUrl;
            }
        }

        public string Domain
        {
            get
            {
                string domain = string.Empty;
                BrowseMode2 bMode = Program.myWindowEyes.FocusedWindow.BrowseMode2;

                if (bMode != null)
                {
                    Uri siteUri = new Uri(bMode.Url);
                    domain = siteUri.Host;
                }
                return domain;
            }
        }

        public bool MatchesWebpageOrDomain(string url)
        {
            bool matched = false;

            if (!String.IsNullOrEmpty(url))
            {
                if (this.AppliesTo == Enums.pmAppliesTo.webpage)
                {
                    matched = this.Value.Equals(url);
                }
                else
                {
                    matched = url.Contains(this.Value);
                }
            }

            return matched;
        }

        /// <summary>
        /// Does nothing without browse mode; otherwise it sets the browse-mode placemarker to Path
        /// and then runs the hkLine hotkey, with Missing.Value passing the optional COM parameter
        /// as omitted.
        /// </summary>
        public void Navigate()
        {
            BrowseMode2 bMode = Program.myWindowEyes.FocusedWindow.BrowseMode2;

            if (bMode != null)
            {
                bMode.Placemarker = this.Path;
                Program.myWindowEyes.weapp.ExecuteHotkey(WindowEyes.HotkeyID.hkLine, Missing.Value);
            }
        }
    }
}
