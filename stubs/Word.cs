// Stand-in for Microsoft Word's automation objects as VirtualViewHelper calls them: it opens a .docx (its
// paragraphs' text, from word/document.xml), and gives one window with one pane whose pages are images drawn with
// System.Drawing (EnhMetaFileBits holds a PNG here, not an enhanced metafile): a plain page renderer, no layout
// engine.
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Word
{
    // Application and Document are interfaces with their classes, as in Word's interop assembly
    [ComImport, Guid("00020970-0000-0000-C000-000000000046"), CoClass(typeof(WordApplication))]
    public interface Application : _Application
    {
    }

    [ComImport, Guid("0002096B-0000-0000-C000-000000000046")]
    public interface Document : _Document
    {
    }

    public class WordApplication : Application
    {
        public Documents Documents { get; } = new WordDocuments();

        /// <summary>
        /// Quit does nothing in this stub, whereas Word's Quit closes the application.
        /// </summary>
        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) { }
    }

    class WordDocument : Document
    {
        internal readonly List<string> paragraphs;

        internal WordDocument(string path)
        {
            XNamespace w = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
            using (var zip = ZipFile.OpenRead(path))
            using (var xml = zip.GetEntry("word/document.xml").Open())
                paragraphs = XDocument.Load(xml).Descendants(w + "p").Select(p => string.Concat(p.Descendants(w + "t").Select(t => t.Value))).ToList();
        }

        public Windows Windows => new WordWindows(this);
        /// <summary>
        /// Both flags are only stored in this stub and do not change the drawn pages; in Word they
        /// control whether grammar and spelling errors are marked.
        /// </summary>
        public bool ShowGrammaticalErrors { get; set; }
        public bool ShowSpellingErrors { get; set; }

        /// <summary>
        /// Close does nothing in this stub, whereas Word's Close closes the document.
        /// </summary>
        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) { }
    }

    class WordDocuments : Documents
    {
        /// <summary>
        /// Only FileName is used here; the other arguments, such as ReadOnly, Visible or the
        /// passwords, are ignored, unlike Word, which applies them.
        /// </summary>
        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles, ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument, ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible, ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
            => new WordDocument(FileName.ToString());

        /// <summary>
        /// Enumerating gives no documents in this stub, even after Open, whereas Word's Documents
        /// lists the open documents.
        /// </summary>
        public IEnumerator GetEnumerator() => Enumerable.Empty<Document>().GetEnumerator();
    }

    class WordWindows : Windows, Window, Panes, Pane
    {
        readonly WordDocument document;

        public WordWindows(WordDocument document) { this.document = document; }

        public int Count => 1;
        public IEnumerator GetEnumerator() { yield return this; }
        public Panes Panes => this;
        public Pages Pages => new WordPages(document);
    }

    // pages of 850 x 1100 pixels, the paragraphs wrapped at the margins, a new page when one is full
    class WordPages : Pages
    {
        const int Width = 850, Height = 1100, Margin = 60;
        readonly List<List<string>> pages = new List<List<string>> { new List<string>() };
        static readonly Font font = new Font(FontFamily.GenericSansSerif, 22, GraphicsUnit.Pixel);

        public WordPages(WordDocument document)
        {
            using (var measure = Graphics.FromImage(new Bitmap(1, 1)))
                foreach (string paragraph in document.paragraphs)
                {
                    string line = string.Empty;
                    foreach (string word in paragraph.Split(' '))
                    {
                        string longer = line.Length == 0 ? word : line + " " + word;
                        if (line.Length > 0 && measure.MeasureString(longer, font).Width > Width - 2 * Margin)
                        {
                            AddLine(line);
                            longer = word;
                        }
                        line = longer;
                    }
                    AddLine(line);
                }
        }

        int LinesPerPage => (Height - 2 * Margin) / (font.Height * 3 / 2);

        void AddLine(string line)
        {
            if (pages.Last().Count == LinesPerPage) pages.Add(new List<string>());
            pages.Last().Add(line);
        }

        public int Count => pages.Count;

        public Page this[int index] => new WordPage(pages[index - 1]);

        public IEnumerator GetEnumerator() => Enumerable.Range(1, Count).Select(i => this[i]).GetEnumerator();

        class WordPage : Page
        {
            readonly List<string> lines;

            public WordPage(List<string> lines) { this.lines = lines; }

            public object EnhMetaFileBits
            {
                get
                {
                    using (var page = new Bitmap(Width, Height))
                    using (var g = Graphics.FromImage(page))
                    using (var png = new MemoryStream())
                    {
                        g.Clear(Color.White);
                        for (int i = 0; i < lines.Count; i++)
                            g.DrawString(lines[i], font, Brushes.Black, Margin, Margin + i * (font.Height * 3 / 2));
                        page.Save(png, ImageFormat.Png);
                        return png.ToArray();
                    }
                }
            }
        }
    }
}
