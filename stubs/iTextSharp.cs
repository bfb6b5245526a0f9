// Stand-in for the part of iTextSharp 5's API that VirtualViewHelper calls, handing on to PdfPig: the reader with
// its objects and streams, and the content parser that feeds a render listener the text of each text-showing
// operation and the images of a page.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Tokens;

namespace iTextSharp.text.pdf
{
    public class PdfReader : IDisposable
    {
        internal readonly PdfDocument document;

        public PdfReader(string filename)
        {
            document = PdfDocument.Open(filename);
        }

        public int NumberOfPages => document.NumberOfPages;

        // one more than the highest object number
        public int XrefSize => (int)document.Structure.CrossReferenceTable.ObjectOffsets.Keys.Max(r => r.ObjectNumber) + 1;

        public PdfObject GetPdfObject(int index)
        {
            foreach (var reference in document.Structure.CrossReferenceTable.ObjectOffsets.Keys)
                if (reference.ObjectNumber == index) return PdfObject.From(document.Structure.GetObject(reference).Data);
            return null;
        }

        public static byte[] GetStreamBytesRaw(PRStream stream) => stream.bytes;

        // zlib data: a two-byte header, then deflate
        public static byte[] FlateDecode(byte[] input, bool strict)
        {
            using (var inflated = new MemoryStream())
            {
                using (var deflate = new DeflateStream(new MemoryStream(input, 2, input.Length - 2), CompressionMode.Decompress))
                    deflate.CopyTo(inflated);
                return inflated.ToArray();
            }
        }

        public void Dispose() => document.Dispose();
    }

    public class PdfObject
    {
        readonly string text;

        protected PdfObject(string text) { this.text = text; }

        internal static PdfObject From(IToken token)
        {
            if (token is StreamToken stream) return new PRStream(stream);
            if (token is DictionaryToken dictionary) return new PdfDictionary(dictionary, false);
            if (token is NameToken name) return new PdfName(name.Data);
            if (token is NumericToken number) return new PdfObject(number.HasDecimalPlaces ? number.Double.ToString(System.Globalization.CultureInfo.InvariantCulture) : number.Long.ToString());
            return new PdfObject(token?.ToString());
        }

        public virtual bool IsStream() => false;

        public override string ToString() => text;
    }

    public class PdfName : PdfObject
    {
        public static readonly PdfName SUBTYPE = new PdfName("Subtype");
        public static readonly PdfName FILTER = new PdfName("Filter");
        public static readonly PdfName WIDTH = new PdfName("Width");
        public static readonly PdfName HEIGHT = new PdfName("Height");
        public static readonly PdfName BITSPERCOMPONENT = new PdfName("BitsPerComponent");

        internal readonly string name;

        public PdfName(string name) : base("/" + name) { this.name = name; }
    }

    public class PdfDictionary : PdfObject
    {
        readonly DictionaryToken dictionary;
        readonly bool stream;

        internal PdfDictionary(DictionaryToken dictionary, bool stream) : base(dictionary.ToString())
        {
            this.dictionary = dictionary;
            this.stream = stream;
        }

        public override bool IsStream() => stream;

        public bool Contains(PdfName key) => dictionary.ContainsKey(NameToken.Create(key.name));

        public PdfObject Get(PdfName key) => dictionary.TryGet(NameToken.Create(key.name), out IToken value) ? From(value) : null;
    }

    public class PRStream : PdfDictionary
    {
        internal readonly byte[] bytes;

        internal PRStream(StreamToken stream) : base(stream.StreamDictionary, true)
        {
            bytes = stream.Data.ToArray();
        }
    }
}

namespace iTextSharp.text.pdf.parser
{
    public interface IRenderListener
    {
        void BeginTextBlock();
        void RenderText(TextRenderInfo renderInfo);
        void EndTextBlock();
        void RenderImage(ImageRenderInfo renderInfo);
    }

    public class TextRenderInfo
    {
        readonly string text;

        internal TextRenderInfo(string text) { this.text = text; }

        public string GetText() => text;
    }

    public class ImageRenderInfo
    {
        readonly PdfImageObject image;

        internal ImageRenderInfo(PdfImageObject image) { this.image = image; }

        public PdfImageObject GetImage() => image;
    }

    public class PdfImageObject
    {
        readonly byte[] bytes;

        internal PdfImageObject(byte[] bytes) { this.bytes = bytes; }

        // the image in a file format that System.Drawing reads: PNG, or the stream's own bytes (JPEG)
        public byte[] GetImageAsBytes() => bytes;
    }

    public class PdfReaderContentParser
    {
        readonly PdfReader reader;

        public PdfReaderContentParser(PdfReader reader) { this.reader = reader; }

        public E ProcessContent<E>(int pageNumber, E listener) where E : IRenderListener
        {
            var page = reader.document.GetPage(pageNumber);
            // iTextSharp reports each BT/ET block and each image in content-stream order, but this
            // stub wraps all text in one block, with one RenderText for each PdfPig text sequence,
            // and renders every image after the text.
            listener.BeginTextBlock();
            foreach (var shown in page.Letters.GroupBy(l => l.TextSequence))
                listener.RenderText(new TextRenderInfo(string.Concat(shown.Select(l => l.Value))));
            listener.EndTextBlock();
            foreach (var image in page.GetImages())
                listener.RenderImage(new ImageRenderInfo(new PdfImageObject(image.TryGetPng(out byte[] png) ? png : image.RawBytes.ToArray())));
            return listener;
        }
    }
}
