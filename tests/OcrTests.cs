using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;

// VirtualView's calls of the helper that end in OCR or in a filter, and the window text through UI Automation
public class OcrTests
{
    /// <summary>
    /// Black 32-pixel text at (20, 40) on white; the height must leave room below y 40 for the
    /// glyphs.
    /// </summary>
    static Bitmap Text(string text, int width, int height)
    {
        var bitmap = new Bitmap(width, height);
        using (var g = Graphics.FromImage(bitmap))
        {
            g.Clear(Color.White);
            g.DrawString(text, new Font(FontFamily.GenericSansSerif, 32, GraphicsUnit.Pixel), Brushes.Black, 20, 40);
        }
        return bitmap;
    }

    /// <summary>
    /// The folder is returned so a test can read files the helper leaves there.
    /// </summary>
    static string Run(string commands, out string folder, string ini = null)
    {
        folder = Programs.NewFolder("VirtualViewHelper");
        if (ini != null) Programs.Write(folder, "VirtualView.ini", ini);
        string output = Programs.Run(folder, "VirtualViewHelper.exe", commands, out int exitCode);
        Assert.Equal(0, exitCode);
        return output;
    }

    // a one-page PDF that shows one image, RGB or gray, 8 bits, FlateDecode, and a gray dot without a filter
    static byte[] ImagePdf(Bitmap image, bool gray = false)
    {
        // Rows run top to bottom with no padding: 3 bytes a pixel, or for gray 1 byte holding the
        // green value, as DeviceRGB and DeviceGray at 8 bits expect.
        var pixels = new MemoryStream();
        for (int y = 0; y < image.Height; y++)
            for (int x = 0; x < image.Width; x++)
            {
                Color c = image.GetPixel(x, y);
                pixels.Write(gray ? new[] { c.G } : new[] { c.R, c.G, c.B }, 0, gray ? 1 : 3);
            }
        var zlib = new MemoryStream();
        // FlateDecode reads a zlib stream while DeflateStream writes raw deflate data, so the
        // two-byte zlib header goes first.
        zlib.Write(new byte[] { 0x78, 0x9C }, 0, 2);
        // With leaveOpen true, disposing the DeflateStream flushes its last block but keeps zlib
        // usable.
        using (var deflate = new DeflateStream(zlib, CompressionMode.Compress, true)) pixels.WriteTo(deflate);
        // cm scales the unit square to width × height for Im1; Im2 is drawn one unit in size at
        // the origin.
        string content = string.Format("q {0} 0 0 {1} 0 0 cm /Im1 Do Q q 1 0 0 1 0 0 cm /Im2 Do Q", image.Width, image.Height);
        var pdf = new MemoryStream();
        // Indexed by object number, 1 to 6; entry 0 is unused.
        var offsets = new long[7];
        void Write(string s) { byte[] b = Encoding.ASCII.GetBytes(s); pdf.Write(b, 0, b.Length); }
        Write("%PDF-1.4\n");
        string[] objects =
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            string.Format("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {0} {1}] /Resources << /XObject << /Im1 4 0 R /Im2 6 0 R >> >> /Contents 5 0 R >>", image.Width, image.Height),
        };
        for (int i = 0; i < 3; i++)
        {
            offsets[i + 1] = pdf.Position;
            Write(string.Format("{0} 0 obj\n{1}\nendobj\n", i + 1, objects[i]));
        }
        offsets[4] = pdf.Position;
        Write(string.Format("4 0 obj\n<< /Type /XObject /Subtype /Image /Width {0} /Height {1} /ColorSpace /{2} /BitsPerComponent 8 /Filter /FlateDecode /Length {3} >>\nstream\n", image.Width, image.Height, gray ? "DeviceGray" : "DeviceRGB", zlib.Length));
        zlib.WriteTo(pdf);
        Write("\nendstream\nendobj\n");
        offsets[5] = pdf.Position;
        // Length is the content's byte count; the content is ASCII, so its character count is the
        // same.
        Write(string.Format("5 0 obj\n<< /Length {0} >>\nstream\n{1}\nendstream\nendobj\n", content.Length, content));
        offsets[6] = pdf.Position;
        Write("6 0 obj\n<< /Type /XObject /Subtype /Image /Width 1 /Height 1 /ColorSpace /DeviceRGB /BitsPerComponent 8 /Length 3 >>\nstream\n~~~\nendstream\nendobj\n");
        long xref = pdf.Position;
        // Each xref entry must be exactly 20 bytes: ten digits, space, five digits, space, type,
        // space and \n. The first entry is the head of the free list.
        Write("xref\n0 7\n0000000000 65535 f \n");
        for (int i = 1; i < 7; i++) Write(string.Format("{0:D10} 00000 n \n", offsets[i]));
        // startxref gives the byte offset of the xref table.
        Write(string.Format("trailer\n<< /Size 7 /Root 1 0 R >>\nstartxref\n{0}\n%%EOF\n", xref));
        return pdf.ToArray();
    }

    [Fact]
    public void ImageFilesTextFilesAndWordDocumentsGiveTheirWords()
    {
        string folder = Programs.NewFolder("VirtualViewHelper");
        Text("Quarterly sales report", 800, 150).Save(Path.Combine(folder, "sales.png"), ImageFormat.Png);
        Text("Invoice number seven", 800, 150).Save(Path.Combine(folder, "invoice.tiff"), ImageFormat.Tiff);
        Bitmap sideways = Text("Quarterly sales report", 800, 150);
        sideways.RotateFlip(RotateFlipType.Rotate90FlipNone);
        sideways.Save(Path.Combine(folder, "sideways.png"), ImageFormat.Png);
        Programs.Write(folder, "notes.txt", "Plain text notes\nSecond line\n");
        // An extension that no filter handles.
        Programs.Write(folder, "data.xyz", "no filter reads this");
        // A minimal .docx holding only word/document.xml, with two paragraphs.
        using (var zip = ZipFile.Open(Path.Combine(folder, "letter.docx"), ZipArchiveMode.Create))
        using (var xml = new StreamWriter(zip.CreateEntry("word/document.xml").Open()))
            xml.Write("<w:document xmlns:w='http://schemas.openxmlformats.org/wordprocessingml/2006/main'><w:body><w:p><w:r><w:t>Dear customer</w:t></w:r></w:p><w:p><w:r><w:t>Your order has shipped</w:t></w:r></w:p></w:body></w:document>");
        string output = Programs.Run(folder, "VirtualViewHelper.exe", "virtualview read sales.png\nvirtualview read invoice.tiff\nvirtualview read notes.txt\nvirtualview read data.xyz\nvirtualview read letter.docx\nvirtualview read sideways.png\n", out int exitCode);
        Assert.Contains("> virtualview read sales.png\ntext: Quarterly sales report\n", output);
        Assert.Contains("> virtualview read invoice.tiff\ntext: Invoice number seven\n", output);
        Assert.Contains("> virtualview read notes.txt\ntext: Plain text notes\nSecond line\n", output);
        // With no filter the helper reports noFilter and still prints an empty text line.
        Assert.Contains("> virtualview read data.xyz\nerror: noFilter\ntext: \n", output);
        // the page is portrait: the helper tries it in four orientations and keeps the best
        Assert.Contains("> virtualview read letter.docx\ntext: Dear customer\nYour order has shipped\n", output);
        // upright was best for the letter; this page reads when turned
        Assert.Contains("> virtualview read sideways.png\ntext: Quarterly sales report\n", output);
    }

    [Fact]
    public void PdfImagesAreReadAsTheSettingsSay()
    {
        // rows of 801 pixels are no multiple of four bytes long
        foreach (var (setting, gray) in new[] { ("PDFsAsImages=1", false), ("PDFsAsImages=1", true), ("PDFsAsImages=0", false), ("IgnorePDFImages=1", false) })
        {
            string folder = Programs.NewFolder("VirtualViewHelper");
            // Worked: a row of 801 pixels is 2403 bytes in RGB and 801 in gray, neither a multiple
            // of four.
            File.WriteAllBytes(Path.Combine(folder, "scan.pdf"), ImagePdf(Text("Scanned contract page", 801, 120), gray));
            Programs.Write(folder, "VirtualView.ini", "[Options]\n" + setting + "\n");
            string output = Programs.Run(folder, "VirtualViewHelper.exe", "virtualview read scan.pdf\n", out int exitCode);
            // With IgnorePDFImages the page is counted but its image is not read, so the text is
            // empty.
            if (setting == "IgnorePDFImages=1") Assert.Contains("pages: 1\ntext: \n", output);
            else Assert.Contains("text: Scanned contract page\n", output);
        }
    }

    [Fact]
    public void TheMassageSettingsChangeTheImageBeforeOcr()
    {
        string folder = Programs.NewFolder("VirtualViewHelper");
        Text("Quarterly sales report", 800, 150).Save(Path.Combine(folder, "sales.png"), ImageFormat.Png);
        // Sizer=2 doubles the image: 800×150 becomes the 1600×300 written to the log.
        Programs.Write(folder, "VirtualView.ini", "[Options]\nMassage=1\nContrast=1\nSizer=2\nGrayscale=1\n");
        string output = Programs.Run(folder, "VirtualViewHelper.exe", "virtualview read sales.png\n", out int exitCode);
        Assert.Contains("text: Quarterly sales report\n", output);
        Assert.Contains("Image Size: 1600x300", File.ReadAllText(Path.Combine(folder, "VirtualViewHelper.log")));
    }

    [Fact]
    public void AWindowOnTheScreenIsRead()
    {
        string output = Run("form Window text to read\nvirtualview window\n", out string folder);
        Assert.Contains("> virtualview window\ntext: Window text to read\n", output);
    }

    [Fact]
    public void WindowTextGivesTheOnScreenControlsWithTheirRectangles()
    {
        // The offscreen element appears neither in the text nor in the element list.
        string output = Run("window Notepad\nelement File menu 0 0 40 20\nelement Hidden item 0 0 10 10 offscreen\nelement Edit area 0 20 400 300\nvirtualview windowtext\n", out string folder);
        Assert.Contains("> virtualview windowtext\ntext: File menu\nEdit area\nelement: File menu (0, 0, 40, 20)\nelement: Edit area (0, 20, 400, 300)\n", output);
    }
}
