/*
 * Builds the host menu from the add-in's XML file when constructed, skipping it when the host
 * version string starts with "7.0", and answers its one handled item, "menu_help", by showing
 * help.
 */
using System;

namespace BrowseModeEnhance
{
    public class Menu
    {
        WindowEyes.Menu myMenu;

        public Menu()
        {
            LoadMenu();
        }

        public void Dispose()
        {
            this.myMenu = null;
        }

        public void LoadMenu()
        {
            if (!Program.myWindowEyes.weapp.Version.ToString().StartsWith("7.0"))
            {
                this.myMenu = Program.myWindowEyes.weapp.Menu(Program.myWindowEyes.myXMLFile, "menu", MenuProc);
            }
        }

        /// <summary>
        /// Returns true only for "menu_help", after showing help; any other id returns false.
        /// </summary>
        bool MenuProc(WindowEyes.Menu m, string id)
        {
            bool returnValue = false;
            switch (id)
            {
                case "menu_help":
                    Program.myWindowEyes.ShowHelp();
                    returnValue = true;
                    break;
            }
            return returnValue;
        }
    }
}
