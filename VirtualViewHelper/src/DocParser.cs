using System;
using System.Linq;
using System.Text;
using System.Drawing;
using System.IO;
using ms = Microsoft.Office.Interop.Word;

namespace VirtualViewHelper
{
    /// <summary>
    /// reads a Word document as images: each page is drawn to a bitmap and its text comes from
    /// ImageParser, not from Word's own text.
    /// </summary>
    static class DocParser
    {
        private static Object falseObj = false;
        private static Object missingObj = System.Reflection.Missing.Value;

        public static string Parse(string source)
        {
            MyDebug.Write("> > > DocParser::Parse: " + source);
            Object sourceObj = source;

            StringBuilder sb = new StringBuilder();

            ms.Application wordApp = new ms.Application();
            ms.Document doc = null;
            try
            {
                // the one false is ConfirmConversions, so Word asks nothing when converting.
                // Missing leaves every other option at Word's default.
                doc = wordApp.Documents.Open(ref sourceObj, missingObj, falseObj, missingObj, missingObj, missingObj, missingObj, missingObj, missingObj, missingObj, missingObj, missingObj, missingObj, missingObj, missingObj, missingObj);
                doc.ShowSpellingErrors = false;
                doc.ShowGrammaticalErrors = false;

                MyDebug.Write("\twindows; " + doc.Windows.Count);
                foreach (ms.Window window in doc.Windows)
                {
                    MyDebug.Write("\t\tpanes; " + window.Panes.Count);
                    foreach (ms.Pane pane in window.Panes)
                    {
                        MyDebug.Write("\t\t\tpages: " + pane.Pages.Count);
                        // Word's Pages collection is indexed from 1.
                        for (int i = 1; i <= pane.Pages.Count; i++)
                        {
                            ms.Page p = pane.Pages[i];
                            MyDebug.Write("\t\t\t\t\tpage " + i);
                            // EnhMetaFileBits is the page as a metafile. Copying it into a Bitmap
                            // draws it to pixels that ImageParser can read.
                            using (var mem = new MemoryStream((byte[])p.EnhMetaFileBits))
                            {
                                using (Image img = Image.FromStream(mem))
                                using (Bitmap page = new Bitmap(img))
                                {
                                    sb.Append(ImageParser.Parse(page));
                                }
                            }

                        }
                    }
                }
            }
            finally
            {
                if (doc != null)
                {
                    doc.Close(missingObj, missingObj, missingObj);
                }
                // runs even when Open throws, so the Word instance started above does not outlive
                // this call.
                wordApp.Quit(missingObj, missingObj, missingObj);
            }

            return sb.ToString();
        }

    }
}
