/*
 * Keeps every placemarker in memory, loads them from Placemarkers.xml beside the assembly on
 * construction and writes them back on Serialize. Lookups first filter the list by the current URL
 * through Placemarker.MatchesWebpageOrDomain, so a hotkey number or ID is resolved only among
 * placemarkers for the page or domain in view. Navigation hands the filtered Paths to browse mode
 * as one '^'-joined string, lets browse mode step to the next or previous one, and announces wraps
 * or failures through Speech. New IDs come from the highest ID in the whole list, while hotkey
 * slots are counted per page or domain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using WindowEyes;

namespace BrowseModeEnhance
{
    public class Placemarkers
    {
        /// <summary>
        /// All placemarkers for all sites, in file order; callers change it directly, and the
        /// changes reach disk only when Serialize runs.
        /// </summary>
        public List<Placemarker> entries;
        public Enums.pmWrapped wrapped;
        /// <summary>
        /// Computed once, when the instance is created, from the assembly's directory.
        /// </summary>
        private string xmlPath = string.Format("{0}\\{1}", General.AssemblyDirectory, "Placemarkers.xml");
        public string lastUrl = string.Empty;
        public int lastNavigatedID = -1;

        public Placemarkers()
        {
            this.entries = Deserialize();
        }

        /// <summary>
        /// Resolves the hotkey number among the current page's placemarkers through the shared
        /// Program.placemarkers instance, then navigates to the match, or speaks "no placemarker"
        /// when nothing matches.
        /// </summary>
        public void DoPlacemarkerJump(int HotKeyParameter)
        {
            string previousUrl = Program.myWindowEyes.FocusedWindow.BrowseMode2?.Placemarker;
            string previousHighlight = string.Empty;

            Placemarker p = Program.placemarkers.GetPlacemarkerByHotkeyID(HotKeyParameter);

            if (p != null)
            {
                p.Navigate();
                string currentUrl = Program.myWindowEyes.FocusedWindow.BrowseMode2.Placemarker;
            }
            else
            {
                Speech.NoPlacemarker();
            }
        }

        /// <summary>
        /// Re-sends the current page's Paths to browse mode on every call, so next and previous
        /// cycle only among this page's placemarkers. An empty list is announced and returns early,
        /// which prevents a second announcement below. If browse mode is missing, or id is neither
        /// next nor prior, result stays pmFailed. A successful move runs hkLine.
        /// </summary>
        public void DoPlacemarkerNavigation(HotkeyID id)
        {
            try
            {
                PlacemarkerResult result = PlacemarkerResult.pmFailed;

                BrowseMode2 bMode = Program.myWindowEyes.FocusedWindow.BrowseMode2;

                if (bMode != null)
                {
                    string lastPlacemarker = bMode.Placemarker;

                    // Are there any placemarkers for this page or domain?
                    string filteredPlacemarkers = Program.placemarkers.GetActiveAsString();
                    if (filteredPlacemarkers.Length > 0)
                    {
                        // set the placemarkers list to our filtered values 
                        bMode.Placemarkers = filteredPlacemarkers;

                        switch (id)
                        {
                            case HotkeyID.hkPlacemarkerNext:
                                result = bMode.NextPlacemarker();

                                // A wrap that ends on the same placemarker as before means only
                                // one exists; for example, with a single path "p", next wraps back
                                // to "p", and that counts as failure instead of a wrap
                                // announcement.
                                if (result == PlacemarkerResult.pmMovedAndWrapped)
                                {
                                    if (!bMode.Placemarker.Equals(lastPlacemarker))
                                    {
                                        Speech.WrapFromBottom();
                                    }
                                    else
                                    {
                                        result = PlacemarkerResult.pmFailed;
                                    }
                                }

                                break;
                            case HotkeyID.hkPlacemarkerPrior:
                                result = bMode.PreviousPlacemarker();

                                // Mirror of the next case, announcing a wrap from the top instead.
                                if (result == PlacemarkerResult.pmMovedAndWrapped)
                                {
                                    if (!bMode.Placemarker.Equals(lastPlacemarker))
                                    {
                                        Speech.WrapFromTop();
                                    }
                                    else
                                    {
                                        result = PlacemarkerResult.pmFailed;
                                    }
                                }
                                break;
                        }
                    }
                    else
                    {
                        Speech.NoPlacemarker(); // no placemarkers for this page
                        return;
                    }
                }

                if (result == PlacemarkerResult.pmFailed)
                {
                    Speech.NoPlacemarker();
                }
                else
                {
                    Program.myWindowEyes.weapp.ExecuteHotkey(HotkeyID.hkLine, Missing.Value);
                }
            }
            catch (Exception ex)
            {
                MyDebug.Exception(ex);
            }
            return;
        }

        /// <summary>
        /// Returns the first placemarker for the current URL with this ID, or null when there is
        /// none or no page is in view.
        /// </summary>
        public Placemarker GetPlacemarkerByID(int id)
        {
            Placemarker p = null;
            string url = General.GetCurrentUrl();

            List<Placemarker> filteredPlacemarkers = FilteredEntries(url);
            if (filteredPlacemarkers.Count > 0)
            {
                for (int i = 0; i < filteredPlacemarkers.Count; i++)
                {
                    if (filteredPlacemarkers[i].ID == id)
                    {
                        p = filteredPlacemarkers[i];
                        break;
                    }
                }
            }
            return p;
        }

        /// <summary>
        /// Hotkey numbers repeat across sites, so only placemarkers for the current URL are
        /// searched; if several share a hotkey, the first in list order wins.
        /// </summary>
        public Placemarker GetPlacemarkerByHotkeyID(int hotkeyId)
        {
            Placemarker p = null;
            string url = General.GetCurrentUrl();
            
            // Only care about placemarkers on this url
            List<Placemarker> filteredPlacemarkers = FilteredEntries(url);
            if (filteredPlacemarkers.Count > 0)
            {
                for (int i = 0; i < filteredPlacemarkers.Count; i++)
                {
                    if (filteredPlacemarkers[i].HotkeyID == hotkeyId)
                    {
                        p = filteredPlacemarkers[i];
                        break;
                    }
                }
            }
            return p;
        }

        public Placemarker Exists(Placemarker p)
        {
            Placemarker retPlacemarker = null;

            // placemarkers only exist on a page or a domain
            if (p.AppliesTo == Enums.pmAppliesTo.webpage)
            {
                // if it's a page, then only compare on this page
                string url = General.GetCurrentUrl();
                List<Placemarker> filteredPlacemarkers = FilteredEntries(url);

                foreach (Placemarker pm in filteredPlacemarkers)
                {
                    if (pm.HotkeyID == p.HotkeyID)
                    {
                        retPlacemarker = pm;
                        break;
                    }
                }
            }
            else
            {
                // if it's a domain, then compare on all pages
                foreach (Placemarker pm in entries)
                {
                    if (pm.Value.Contains(p.Value) && pm.HotkeyID == p.HotkeyID)
                    {
                        retPlacemarker = pm;
                        break;
                    }
                }
            }
            return retPlacemarker;
        }

        /// <summary>
        /// Highest ID plus one across all entries, so gaps left by deletions are not reused: IDs 0,
        /// 1 and 4 give 5, and an empty list gives 0.
        /// </summary>
        public int GetNextID()
        {
            int nextId = 0;

            // It's possible the user deleted one of the existing placemarkers. So let's make sure our new placemarker
            // will have the next highest available id.
            int tempId;
            foreach (Placemarker p in entries)
            {
                tempId = p.ID + 1;

                if (tempId > nextId)
                {
                    nextId = tempId;
                }
            }

            return nextId;
        }

        /// <summary>
        /// Starts at 1 and takes the highest HotkeyID plus one among placemarkers matching the
        /// current URL, counting only candidates below 10. So hotkeys {1, 2} give 3, {3, 9} give 4
        /// because 9 + 1 is dropped, {9} gives 1, and none gives 1.
        /// </summary>
        public int GetNextHotkeyID()
        {
            int nextId = 1;

            string url = General.GetCurrentUrl();

            // It's possible the user deleted one of the existing placemarkers. So let's make 
            // sure our new placemarker will have the next highest available id.
            foreach (Placemarker p in entries)
            {
                if (p.MatchesWebpageOrDomain(url))
                {
                   if (p.HotkeyID + 1 < 10 && p.HotkeyID + 1 > nextId)
                   {
                       nextId = p.HotkeyID + 1;
                   }
                }
            }

            return nextId;
        }

        /// <summary>
        /// Skipped when entries is null; otherwise the whole list is written and WriteAllText
        /// replaces any earlier file contents.
        /// </summary>
        public void Serialize()
        {
            if (this.entries != null)
            {
                XmlSerializer serializer = GetXmlSerializer();

                using (StringWriter textWriter = new StringWriter())
                {
                    serializer.Serialize(textWriter, entries);
                    if (!string.IsNullOrEmpty(xmlPath))
                    {
                        System.IO.File.WriteAllText(xmlPath, textWriter.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// A missing or empty file yields an empty list; malformed XML makes XmlSerializer throw
        /// InvalidOperationException, which is not caught here, so it propagates out of the
        /// constructor.
        /// </summary>
        public List<Placemarker> Deserialize()
        {
            List<Placemarker> p = new List<Placemarker>();

            XmlSerializer serializer = GetXmlSerializer();

            if(System.IO.File.Exists(xmlPath))
            {
                String xmlContents = System.IO.File.ReadAllText(xmlPath);

                if (!string.IsNullOrEmpty(xmlContents) && xmlContents.Length > 0)
                {
                    using (StringReader textReader = new StringReader(xmlContents))
                    {
                        p = (List<Placemarker>)serializer.Deserialize(textReader);
                        textReader.Close();
                    }
                }
            }

            return p;
        }

        private static XmlSerializer GetXmlSerializer()
        {
            return new XmlSerializer(typeof(List<Placemarker>));
        }

        /// <summary>
        /// Builds a new list in the original order; an empty url gives an empty list, because
        /// MatchesWebpageOrDomain rejects it.
        /// </summary>
        private List<Placemarker> FilteredEntries(string url)
        {
            List<Placemarker> filteredPlacemarkers = new List<Placemarker>();

            foreach (Placemarker p in entries)
            {
                if (p.MatchesWebpageOrDomain(url))
                {
                    filteredPlacemarkers.Add(p);
                }
            }

            return filteredPlacemarkers;
        }

        /// <summary>
        /// Paths of the placemarkers for the current URL joined with '^', so paths "a" and "b" give
        /// "a^b". No browse mode, no matches, or a logged exception all give an empty string, which
        /// DoPlacemarkerNavigation treats as "none for this page".
        /// </summary>
        public string GetActiveAsString()
        {
            string ret = string.Empty;
            
            try
            {
                List<string> paths = new List<string>();

                BrowseMode2 bMode = Program.myWindowEyes.FocusedWindow.BrowseMode2;

                if (bMode != null)
                {
                    string url = General.MassageUrl(bMode.Url);

                    List<Placemarker> filteredPlacemarkers = FilteredEntries(url);
                    foreach (Placemarker p in filteredPlacemarkers)
                    {
                        paths.Add(p.Path);
                    }
                }

                ret = string.Join("^", paths.ToArray());
            }
            catch (Exception ex)
            {
                MyDebug.Exception(ex);
            }
            return ret;
        }

        /// <summary>
        /// Replaces only the first entry equal to oldPlacemarker, and leaves the list unchanged
        /// when none is equal. Placemarker does not override Equals, so this is reference equality,
        /// and oldPlacemarker must be the very instance held in entries.
        /// </summary>
        public void Update(Placemarker oldPlacemarker, Placemarker newPlacemarker)
        {
            for (int i = 0; i < entries.Count; i++)
            {
                if (entries[i].Equals(oldPlacemarker))
                {
                    entries[i] = newPlacemarker;
                    break;
                }
            }
        }
    }
}
