using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using WindowEyes;
using System.Xml;

namespace BrowseModeEnhance
{
    /// <summary>
    /// Holds the connection to Window-Eyes: hotkey interception, script help and the update check.
    /// Help and the update check depend on toolkit shared objects that may load or unload at any
    /// time.
    /// </summary>
    class MyWindowEyes
    {
        #region SharedObject names
        private const String SO_CHECK_FOR_UPDATE = "com.GWMicro.GWToolkit.CheckForUpdate";
        private const String SO_STANDARD_HELP_DIALOG = "com.GWMicro.GWToolkit.StandardHelpDialog";
        #endregion
        #region Variables
        // Window-Eyes System Objects
        public WindowEyes.Application weapp = null;
        public ClientInformation ci = null;
        public BrowseMode2 bm2 = null;
        public Window lastFocusedWindow = null;
        private SharedObjects sos = null;
        // user interface elements
        public Menu myMenu = null;
        /// <summary>
        /// Both files are expected beside the assembly. GetHelpText reads the XML file from that
        /// same folder.
        /// </summary>
        public string myINIFile = String.Format(@"{0}\{1}", General.AssemblyDirectory, "BrowseModeEnhance.ini");
        public string myXMLFile = String.Format(@"{0}\{1}", General.AssemblyDirectory, "BrowseModeEnhance.xml");
        public string myScriptUpdateURL = "http://www.scripts.example/scripts/BrowseModeEnhance/xml";
        #endregion
        #region Objects
        public dynamic myStrings = null;
        public dynamic SO_StandardHelpDialog = null;
        #endregion
        #region Flags
        public bool checkedForUpdates = false;
        #endregion


        #region event handlers
        // return the FocusedWindow or if a less focused window, like the Browsemode panel, was focused, return that window
        // you must use this function rather than just calling weapp.FocusedWindow if there is a chance that the user is
        // currently focused in a non-normal window like the Browsemode panel or one of its submenus
        public Window FocusedWindow
        {
            // Reads through Program.myWindowEyes rather than this instance, so it works only once
            // that static is assigned. A stale saved window (IsValid false) falls back to the live
            // focused window.
            get
            {
                // are we in another window like the BrowseModeMenu?
                if(lastFocusedWindow == null || !lastFocusedWindow.IsValid) {
                    return Program.myWindowEyes.weapp.FocusedWindow;
                }
                // yes, we are in some non-normal window, so return that
                return lastFocusedWindow;
            }
        }

        // detect when Window-Eyes API events occur
        bool weapp_OnHotkey2(HotkeyID id, int HotKeyParameter, bool IsBeforeAction, bool DefaultActionAborted)
        {
            // Stays false for every hotkey not handled below, and for the dialog hotkeys when
            // BrowseMode2 is unavailable.
            bool retVal = false;

            // we are only dealing with the hotkeys Before the default action
            // as we want to kill their actions and don't don't care looking after their default action
            if (IsBeforeAction)
            {
                switch (id)
                {
                    case HotkeyID.hkBrowseModeElementProperties:
                        if (General.IsBrowseMode2Available())
                        {
                            // The work runs on a task so the hotkey callback returns at once
                            // instead of blocking until the modal dialog closes. The focused
                            // window is saved before the dialog opens, so FocusedWindow still
                            // reports the browser window while the dialog has focus.
                            Task.Factory.StartNew(() => {
                                lastFocusedWindow = weapp.FocusedWindow;
                                dlgElementProperties dialog = new dlgElementProperties();
                                dialog.ShowDialog();
                            });
                            retVal = true;
                        }
                        break;
                    case HotkeyID.hkPlacemarkerDialog:
                        if (General.IsBrowseMode2Available())
                        {
                            Task.Factory.StartNew(() =>
                            {
                                lastFocusedWindow = weapp.FocusedWindow;
                                dlgPlacemarkers dialog = new dlgPlacemarkers();
                                dialog.ShowDialog();
                            });
                            retVal = true;
                        }
                        break;
                    case HotkeyID.hkPlacemarkerHotkey:
                        Task.Factory.StartNew(() =>
                        {
                            // HotKeyParameter picks the placemarker: it is compared with each
                            // placemarker's HotkeyID for the current page.
                            Program.placemarkers.DoPlacemarkerJump(HotKeyParameter);
                        });
                        retVal = true;
                        break;
                    case HotkeyID.hkPlacemarkerNext:
                        Task.Factory.StartNew(() =>
                        {
                            // The hotkey id is passed on so that one method handles both
                            // directions.
                            Program.placemarkers.DoPlacemarkerNavigation(id);
                        });
                        retVal = true;
                        break;
                    case HotkeyID.hkPlacemarkerPrior:
                        Task.Factory.StartNew(() =>
                        {
                            Program.placemarkers.DoPlacemarkerNavigation(id);
                        });
                        retVal = true;
                        break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Keeps help and update checking in step with the toolkit objects as they load and unload.
        /// </summary>
        void SharedObjects_OnStateChange(string ObjectName, bool Loaded)
        {
            if (ObjectName.Equals(SO_CHECK_FOR_UPDATE)) 
            {
                // A load triggers a check, but CheckForUpdates runs it at most once per session.
                if (Loaded)
                    CheckForUpdates();
            }
            else if (ObjectName.Equals(SO_STANDARD_HELP_DIALOG))
            {
                if (Loaded)
                    GetStandardHelpDialog();
                else
                {
                    // when our dependency ends set things back up for ourselves
                    SO_StandardHelpDialog = null;
                    // Without the toolkit there is no help dialog, so help becomes the localized
                    // notice that the toolkit is required.
                    this.ci.ScriptHelp = myStrings("GWToolkit_Required");
                }
            }
        }

        /// <summary>
        /// Called from Init after the OnStateChange subscription, so objects already present at
        /// startup are handled the same way as ones that load later.
        /// </summary>
        private void SharedObjectsQuery()
        {
            // show these dialogs when our script loads, if we're using the same versions at other people
            GetStandardHelpDialog();
            CheckForUpdates();
        }

        /// <summary>
        /// Does nothing when the toolkit object is not loaded, leaving ScriptHelp as it was.
        /// </summary>
        private void GetStandardHelpDialog()
        {
            // get a StandardHelpDialog for our script help - we get the one from the GW Toolkit if GW Toolkit is
            // loaded, otherwise create one and initialize it with the relevant info
            if (sos.Get(SO_STANDARD_HELP_DIALOG, 0) != null)
            {
                // get the GW Toolkit's new StandardHelpDialog object
                SO_StandardHelpDialog = sos.Get(SO_STANDARD_HELP_DIALOG, 0).NewDialog;
                // set up all the parameters the dialog needs to show our help, the INI file this version is using
                // the help to load from and save to for persistence, the title of the dialog, its contents, the
                // content for the Script Name and Script Version parts, the URL to check for updates by default
                SO_StandardHelpDialog.INIFileName = myINIFile;
                SO_StandardHelpDialog.HelpTitle = String.Format("{0} {1}", ci.ScriptName, ci.ScriptVersion);
                SO_StandardHelpDialog.HelpText = GetHelpText();
                SO_StandardHelpDialog.ScriptName = ci.ScriptName;
                SO_StandardHelpDialog.ScriptVersion = ci.ScriptVersion;
                SO_StandardHelpDialog.UpdateUrl = myScriptUpdateURL;
                // the easiest way to show the CheckForUpdates button is to tell the dialog to use its standard build-in
                // About Box - bu doing so the check for updates button will be available as part of the About box dialog
                SO_StandardHelpDialog.UseAboutBox = true;
                SO_StandardHelpDialog.AboutAuthor = "Example Vendor";
                // The release date shown is the script file's last write time, formatted as a long
                // date in the current culture.
                SO_StandardHelpDialog.AboutReleaseDate = File.GetLastWriteTime(String.Format(@"{0}\{1}", ci.ScriptPath, ci.ScriptFileName)).ToLongDateString();
                SO_StandardHelpDialog.AboutCopyright = "Copyright 2015 Example Vendor. All Rights Reserved";
                SO_StandardHelpDialog.AboutWebsite = "www.example-vendor.example";
                // that done set Window-Eyes to call this function for help in the future
                ci.ScriptHelp = new ScriptHelpProc(ShowHelp);
            }
        }

        /// <summary>
        /// Builds plain-text help from the UI XML for the current locale: one heading per dialog
        /// that has help-bearing controls, then one indented line per control. On an exception the
        /// error is logged and the text built so far is returned.
        /// </summary>
        private string GetHelpText()
        {
            string helpText = string.Empty;
            try
            {
                XmlDocument help = new XmlDocument();
                help.LoadXml(File.ReadAllText(Path.Combine(General.AssemblyDirectory, "BrowseModeEnhance.xml")));
                // The locale ID becomes lower-case hex to match the language id attribute; for
                // example 1033 becomes "409".
                string languageID = Program.myWindowEyes.weapp.CurrentLocaleID.ToString("X").ToLower();

                XmlNodeList dialogNodes = help.DocumentElement.SelectNodes("/wescriptui/language[@id='" + languageID + "']//dialog");
                foreach (XmlNode dn in dialogNodes)
                {
                    helpText += (helpText.Length > 0 ? "\r\n" : string.Empty);

                    string dialogName = string.Empty;
                    foreach (XmlNode n in dn.ChildNodes)
                    {
                        if (n.NodeType == XmlNodeType.Text)
                        {
                            dialogName = string.Format("{0}\r\n", n.Value.Trim());
                            break;
                        }
                    }
                    // Every dialog needs an id attribute. A missing one throws here and ends the
                    // whole build through the catch below.
                    if (string.IsNullOrEmpty(dialogName)) dialogName = dn.Attributes["id"].Value;

                    string dialogHelp = (dn.Attributes["helptext"] != null ? dn.Attributes["helptext"].Value: string.Empty);
                        

                    // check for elements in the dialog that have help, which might not
                    // take the form of elements that actually have text along with the help info, like all in these XML files now
                    XmlNodeList helpText_nodes = help.DocumentElement.SelectNodes("/wescriptui/language[@id='" + languageID + "']//dialog[@id='" + dn.Attributes["id"].Value + "']//*[string-length(@helptext) > 0]");
                    // A dialog with no such controls gets no heading, even when the dialog itself
                    // has helptext.
                    if (helpText_nodes.Count > 0)
                    {
                        helpText += String.Format("{0}{1}\r\n\r\n", dialogName.Trim(), (dialogHelp.Length > 0 ? String.Format(" - {0}", dialogHelp.Trim()) : String.Empty));
                        foreach (XmlNode n in helpText_nodes)
                        {
                            XmlAttributeCollection nAttribs = n.Attributes;
                            string nText = n.InnerText;
                            string nKeystroke = (nAttribs["shortcut"] != null ? nAttribs["shortcut"].Value : string.Empty);
                            string nHelpText = (nAttribs["helptext"] != null ? nAttribs["helptext"].Value : string.Empty);
                            string nTypeToVocalize = n.Name;
                            // for certain controls, like comboboxes and listviews the previous SIBLING has the control's
                            // friendly name, and its text is empty. This can also happen for combo boxes in CustomForms
                            if (nTypeToVocalize.Equals("combobox") || nTypeToVocalize.Equals("listview") || nTypeToVocalize.Equals("editbox"))
                            {
                                XmlNode nPrev = n.PreviousSibling;
                                // These controls take their label from the preceding sibling. With
                                // no preceding sibling, their own text is kept.
                                if (nPrev != null) nText = nPrev.InnerText;
                            }
                            // Colons are removed from the label. For example, text "Name:", an
                            // editbox, shortcut "alt+n" and helptext "Enter name" give "      Name
                            // - editbox (ALT+N) - Enter name".
                            string nToVocalize = String.Format("      {0} - {1}{2}{3}\r\n", nText.Replace(":", ""),
                                nTypeToVocalize,
                                (nKeystroke.Length > 0 ? String.Format(" ({0}) - ", nKeystroke.ToUpper()) : " - "),
                                nHelpText);
                            helpText += nToVocalize;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MyDebug.Exception(ex);
            }
            return helpText;
        }

        /// <summary>
        /// Runs at most one check per session, and only when the Automatic_Updates/OnScriptStart
        /// INI value reads 1, with 1 passed as the default. If the toolkit object is absent nothing
        /// is recorded, so a later load of it can still trigger the check.
        /// </summary>
        private void CheckForUpdates()
        {
            // do we do it at all?
            if (weapp[myINIFile]["Automatic_Updates", "OnScriptStart", 1] == 1)
            {
                // have we already checked ones this session, so we don't nag them every time
                // they switch away to something else and come back to our program?
                if (!checkedForUpdates)
                {
                    // are we okay to call the GWToolkit function?
                    if (sos.Get(SO_CHECK_FOR_UPDATE, 0) != null)
                    {
                        // call the CheckForUpdate method of the GWToolkit object
                        // check for updates required for this script, which will cascade to other toolkit updates if required
                        dynamic gwToolkitCheckForUpdates = sos.Get(SO_CHECK_FOR_UPDATE, 0).NewCheck;
                        if (gwToolkitCheckForUpdates != null)
                        {
                            gwToolkitCheckForUpdates.UpdateUrl = myScriptUpdateURL;
                            gwToolkitCheckForUpdates.ScriptName = myStrings("Script_Name");
                            gwToolkitCheckForUpdates.ScriptVersion = myStrings("Script_Version");
                            if (gwToolkitCheckForUpdates.ScriptVersion == myStrings("Script_Version"))
                                gwToolkitCheckForUpdates.Check();
                            // Set even when Check was skipped, so no further attempt is made this
                            // session.
                            checkedForUpdates = true;
                            
                        }
                    }
                }
            }
        }
        #endregion

        #region methods
        // attach to the running Window-Eyes and set everything up; false when Window-Eyes is not running
        public bool Init()
        {
            try
            {
                // Throws when Window-Eyes cannot be reached; the catch turns that into false.
                weapp = new WindowEyes.Application();
                weapp.ClientIdentify(System.Diagnostics.Process.GetCurrentProcess().Id);
                ci = weapp.ClientInformation;
                sos = weapp.SharedObjects;
                myStrings = weapp.Strings(myXMLFile);
                weapp.OnHotkey2 += weapp_OnHotkey2;
                sos.OnStateChange += SharedObjects_OnStateChange;
                // A Window-Eyes shutdown ends this process through Program.CloseMe.
                ci.OnShutdown += Program.CloseMe;
                myMenu = new Menu();
                // Runs last because GetStandardHelpDialog and CheckForUpdates need sos, ci and
                // myStrings already set.
                SharedObjectsQuery();
                return true;
            }
            catch (Exception ex)
            {
                MyDebug.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// Does nothing until the toolkit help dialog has been obtained.
        /// </summary>
        public void ShowHelp()
        {
            if (SO_StandardHelpDialog != null)
                SO_StandardHelpDialog.Show();
        }
        #endregion
    }
}
