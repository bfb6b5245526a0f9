/*
 * Turns a PDF into text. Parse rereads three options from the ini file, then takes one of two
 * paths. One walks each page's content through a CustomRenderer. The other scans the
 * cross-reference table for image streams, rebuilds the Flate-compressed ones as bitmaps and
 * passes them to ImageParser. The page walk reports page count and progress on VirtualView's
 * shared object and stops early when the user cancels.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using iTextSharp.text.pdf.parser;
using iTextSharp.text.pdf;


namespace VirtualViewHelper {
    static class PdfParser {

        /// <summary>
        /// The fields keep their last values between calls; GetSettings overwrites them only when
        /// an ini file is present, so these literals hold until one is.
        /// </summary>
        private static bool normalPDF = true;
        private static bool ignorePDFImages = false;
        private static bool pdfAsImages = false;

        public static void GetSettings() {
            if (Program.iniFile != null)
            {
                normalPDF = Convert.ToBoolean(Program.iniFile["Options", "NormalPDF", normalPDF]);
                ignorePDFImages = Convert.ToBoolean(Program.iniFile["Options", "IgnorePDFImages", ignorePDFImages]);
                pdfAsImages = Convert.ToBoolean(Program.iniFile["Options", "PDFsAsImages", pdfAsImages]);
            }
        }

        ///<summary>
        /// Parse PDFs.
        ///</summary>
        public static string Parse(string source) {
            // Read on every call, so a changed ini file takes effect on the next parse.
            GetSettings();

            if (pdfAsImages) {
                // process the images embedded in the pdf instead.
                return ParseAsImage(source);
            }
            else {
                return ParseNormal(source);
            }
        }
        ///<summary>
        /// Parse PDFs.
        ///</summary>
        public static string ParseNormal(string source) {
                PdfReader pdf = new PdfReader(source);
                Program.vv_so.Pages = pdf.NumberOfPages;

                Program.vv_so.InitProgress(pdf.NumberOfPages);

                CustomRenderer renderer = new CustomRenderer(ignorePDFImages);
                PdfReaderContentParser parser = new PdfReaderContentParser(pdf);
                // iTextSharp numbers pages from 1, so the loop runs to NumberOfPages inclusive.
                for (int page = 1; page <= pdf.NumberOfPages; ++page) {

                    // On cancel, Error is set but the text gathered from earlier pages is still
                    // returned.
                    if (Program.vv_so.ProgressCanceled) {
                        Program.vv_so.Error = Program.errorCodes["progressCanceled"];
                        break;
                    }

                    Program.vv_so.Progress(page);
                    // A page that throws is skipped; text appended before the failure on that page
                    // stays in Result.
                    try {
                        parser.ProcessContent(page, renderer);
                    }
                    catch (Exception) {
                    }
                }

                Program.vv_so.CloseProgress();

                pdf.Dispose();

                // NUL characters in the extracted text are dropped.
                return renderer.Result.ToString().Replace("\0","");
        }
        
        ///<summary>
        /// Use iTextSharp to parse PDF Files and retrieve images for rendering as nessassary for OCRs
        ///</summary>
        public static string ParseAsImage(string source) {
                MyDebug.Write("> > > PDF::ParseAsImage");
                PdfReader pdf = new PdfReader(source);
                StringBuilder str = new StringBuilder();

                // XrefSize bounds the object numbers, so every number from 0 is tried; free
                // entries come back null and are skipped.
                long xo = pdf.XrefSize;
                MyDebug.Write("\txo: " + xo);
                for (int i=0; i<xo; i++) {
                                    MyDebug.Write("\t\t" + i);
                    PdfObject obj = pdf.GetPdfObject(i);
                    if (obj != null && obj.IsStream()) {
                        PdfDictionary dict = (PdfDictionary)obj;
                        if (dict.Contains(PdfName.SUBTYPE) && dict.Get(PdfName.SUBTYPE).ToString() == "/Image") {

                            string type = dict.Get(PdfName.FILTER)?.ToString();
                            string width = dict.Get(PdfName.WIDTH).ToString();
                            string height = dict.Get(PdfName.HEIGHT).ToString();
                            string unit = dict.Get(PdfName.BITSPERCOMPONENT)?.ToString();
                                    
                            // Read in bytes.
                            byte[] bytes = null;
                            // Only FlateDecode images are decoded; any other filter, or a missing
                            // one (null), matches no case and the image adds nothing.
                            switch(type) {
                                case "/FlateDecode":
                                    bytes = PdfReader.FlateDecode(PdfReader.GetStreamBytesRaw((PRStream)obj), true);

                                    //create bitmap from bytes
                                    Bitmap bmp = new Bitmap(int.Parse(width), int.Parse(height),System.Drawing.Imaging.PixelFormat.Format24bppRgb);

                                    BitmapData bmpData = bmp.LockBits(new Rectangle(0, 0, int.Parse(width), int.Parse(height)), ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                                    // the PDF's rows of gray, RGB or CMYK samples become the bitmap's rows of BGR, each Stride bytes long
                                    int components = bytes.Length / (bmp.Width * bmp.Height);
                                    // Stride can exceed width*3 because bitmap rows are padded to
                                    // a multiple of four bytes; the whole padded row is copied
                                    // each time.
                                    byte[] row = new byte[bmpData.Stride];
                                    // components comes from the inflated length: a 100x50 RGB
                                    // image gives 15000 / 5000 = 3, gray gives 1 and CMYK gives 4.
                                    for (int y = 0; y < bmp.Height; y++) {
                                        for (int x = 0; x < bmp.Width; x++) {
                                            int p = (y * bmp.Width + x) * components;
                                            // Each channel goes to x*3+2-c because 24bpp bitmaps
                                            // store B,G,R, so the first sample lands at offset 2.
                                            // Gray copies one byte to all three channels. CMYK
                                            // uses (255-C)*(255-K)/255, so C=0, K=128 gives
                                            // 255*127/255 = 127.
                                            for (int c = 0; c < 3; c++)
                                                row[x * 3 + 2 - c] = components == 4 ? (byte)((255 - bytes[p + c]) * (255 - bytes[p + 3]) / 255) : bytes[p + (components < 3 ? 0 : c)];
                                        }
                                        // Each row is written at Scan0 plus y times Stride inside
                                        // the locked area, and UnlockBits below makes it part of
                                        // the bitmap.
                                        System.Runtime.InteropServices.Marshal.Copy(row, 0, bmpData.Scan0 + y * bmpData.Stride, row.Length);
                                    }
                                    bmp.UnlockBits(bmpData);
                                    str.Append(ImageParser.Parse(bmp));
                                    // The bitmap is disposed once ImageParser has returned its
                                    // text.
                                    bmp.Dispose();

                                    break;
                            }


                        }
                    }
                }

                pdf.Dispose();

                return str.ToString();
        }

    }
}
