/*
 * Collects what iTextSharp reports while page content is parsed. Each text chunk is appended to
 * Result as it arrives. Each image, unless images are ignored, is decoded into a bitmap, and its
 * ImageParser.Parse output is appended at the same point in the text.
 */
using System.IO;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using iTextSharp.text.pdf.parser;

namespace VirtualViewHelper {
    class CustomRenderer : IRenderListener {
        bool ignoreImages = false;
        /// <summary>
        /// One builder serves every page the renderer is given, so output accumulates until the
        /// caller reads it.
        /// </summary>
        public StringBuilder Result = new StringBuilder();

        int count = 0;
        public CustomRenderer(bool _ignoreImages) {
            ignoreImages = _ignoreImages;
        }

        public void BeginTextBlock() { }

        public void EndTextBlock() {
        }

        public void RenderText(TextRenderInfo renderInfo) {
           Result.Append(renderInfo.GetText());
        }

        public void RenderImage(ImageRenderInfo renderInfo) {
            MyDebug.Write(">>>PDFParser::RenderImage");

            if (!ignoreImages) {
                PdfImageObject image = renderInfo.GetImage();

                using (MemoryStream stream = new MemoryStream()) {
                    // preparing byte array to store image data
                    byte[] imageBytes = image.GetImageAsBytes();
                    stream.Write(imageBytes, 0, imageBytes.Length);
                    // Writing left the position at the end; rewinding lets FromStream read the
                    // image from its first byte.
                    stream.Position = 0;
                    // loading Image from MemoryStream
                    Bitmap img = (Bitmap)System.Drawing.Image.FromStream(stream);
                    count++;

                    Result.Append(ImageParser.Parse(img));
                }
            }
        }
    }
}
