/*
 * Turns a bitmap into text by saving it as TIFF into a memory stream and running that stream
 * through Filter.ParseStream. Each Parse first calls GetSettings, and the static fields then
 * decide whether the image is reworked (grayscale, contrast, scaling) and saved to a temp file.
 * Portrait images are parsed at every quarter turn the first time, and the angle that gave the
 * longest text is kept in bestOrientation for later calls. Landscape and square images are parsed
 * once as they are.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace VirtualViewHelper
{
    static partial class ImageParser
    {
        /// <summary>
        /// Passed to AdjustContrast as the channel scale. With 50, any RGB channel of about 0.02 (5
        /// of 255) or more ends at full brightness.
        /// </summary>
        private static int contrast = 50;
        private static bool grayscale = false;
        /// <summary>
        /// Scales both sides in MassageImage: 0.5 turns 2000x1000 into 1000x500.
        /// </summary>
        private static double sizer = 1.0;
        private static bool save = false;
        private static bool massage = false;
        /// <summary>
        /// 0 means no orientation has been found yet; the search sets 90, 180, 270 or 360. The
        /// value is static, so it carries over to every later Parse.
        /// </summary>
        internal static int bestOrientation = 0;

        public static string Parse(Bitmap source)
        {
            MyDebug.Write(">>>ImageParser::Parse");
            GetSettings();
            string ret = string.Empty;

            if (massage)
            {
                MyDebug.Write("\tMassaging Image...");
                source = MassageImage(source);
            }

            if (save)
            {
                MyDebug.Write("\tSaving Image...");
                // A debug copy, overwritten on every call, in the folder named by the temp
                // environment variable.
                source.Save(Environment.GetEnvironmentVariable("temp") + "\\vv.tiff", ImageFormat.Tiff);
            }

            using (Stream imgStream = new MemoryStream())
            {
                source.Save(imgStream, ImageFormat.Tiff);
                // Rewinds so that both Image.FromStream and ParseStream read from the first byte.
                imgStream.Position = 0;

                MyDebug.Write("\tImage Size: " + source.Width + "x" + source.Height);
                if (source.Height > source.Width && bestOrientation == 0)
                {
                    // Each pass reloads the TIFF written by the previous pass and turns it a
                    // further 90 degrees, so pass i holds the original turned i degrees and pass
                    // 360 is the original again. The longest text wins, and a tie keeps the
                    // earlier angle. If every pass returns empty text, bestOrientation stays 0 and
                    // the search runs again on the next call.
                    for (int i = 90; i <= 360; i += 90)
                    {
                        MyDebug.Write("\tRotating Image " + i + " degrees");
                        Bitmap bmp = (Bitmap)Image.FromStream(imgStream);
                        bmp.RotateFlip(RotateFlipType.Rotate90FlipNone);
                        // Truncation makes sure no bytes from the previous, larger TIFF remain
                        // after the new one.
                        imgStream.SetLength(0);
                        bmp.Save(imgStream, ImageFormat.Tiff);
                        imgStream.Position = 0;

                        Filter fltr = new Filter();
                        string imgRet = fltr.ParseStream(imgStream);
                        if (imgRet.Length >  ret.Length)
                        {
                            ret = imgRet;
                            bestOrientation = i;
                        }
                        fltr = null;
                        bmp.Dispose();
                        bmp = null;
                    }
                }
                else if(source.Height > source.Width && bestOrientation > 0)
                {
                    MyDebug.Write("\tUsing best orientation: " + bestOrientation);
                    Bitmap bmp = (Bitmap)Image.FromStream(imgStream);
                    // There is no case for 360, so in that case the image is parsed as stored.
                    switch (bestOrientation)
                    {
                        case 90:
                            bmp.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            break;
                        case 180:
                            bmp.RotateFlip(RotateFlipType.Rotate180FlipNone);
                            break;
                        case 270:
                            bmp.RotateFlip(RotateFlipType.Rotate270FlipNone);
                            break;
                    }

                    imgStream.SetLength(0);
                    bmp.Save(imgStream, ImageFormat.Tiff);
                    imgStream.Position = 0;
                    bmp.Dispose();

                    Filter fltr = new Filter();
                    ret = fltr.ParseStream(imgStream);
                    fltr = null;
                }
                else
                {
                    MyDebug.Write("\tParsing Image...");
                    Filter fltr = new Filter();
                    ret = fltr.ParseStream(imgStream);
                    fltr = null;
                }
            }

            // Only the massaged copy is disposed, because Parse created it; the caller's bitmap is
            // left alone.
            if (massage)
            {
                source.Dispose();
            }

            MyDebug.Write("retval: " + ret);
            return ret;
        }

        private static Bitmap MassageImage(Bitmap bmp)
        {
            MyDebug.Write(">>>ImageParser::MassageImage");
            // gray is null when grayscale is off, which using allows. Both intermediate bitmaps
            // are disposed, and only the resized copy leaves, for Parse to dispose.
            using (Bitmap gray = grayscale ? GrayScale(bmp) : null)
            using (Bitmap newbmp = AdjustContrast(gray ?? bmp, contrast))
            {
                // Convert.ToInt32 rounds halves to even: 101 * 0.5 = 50.5 gives 50.
                int width = Convert.ToInt32(bmp.Width * sizer);
                int height = Convert.ToInt32(bmp.Height * sizer);
                Bitmap retbmp = new Bitmap(newbmp, width, height);
                return retbmp;
            }
        }

        public static Bitmap AdjustContrast(Bitmap source, float Value)
        {
            MyDebug.Write(">>>ImageParser::AdjustContrast: " + Value);
            Bitmap Adjusted = new Bitmap(source.Width, source.Height);
            float F = Value; 
            // The diagonal F multiplies red, green and blue; alpha keeps a factor of 1, and the
            // last row adds no offset.
            float[][] FloatColorMatrix ={
               new float[] {F,0,0,0,0},
               new float[] {0,F,0,0,0},
               new float[] {0,0,F,0,0},
               new float[]{0, 0, 0, 1, 0},
               new float[]{0, 0, 0, 0, 1}};

            ColorMatrix NewColorMatrix = new ColorMatrix(FloatColorMatrix);

            ImageAttributes Attributes = new ImageAttributes();
            Attributes.ClearColorMatrix();
            Attributes.SetColorMatrix(NewColorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            // A gamma of 1 leaves brightness as the matrix set it.
            Attributes.SetGamma(1f, ColorAdjustType.Bitmap);
            Graphics g = Graphics.FromImage(Adjusted);
            g.DrawImage(source, new Rectangle(0, 0, Adjusted.Width, Adjusted.Height), 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, Attributes);
            g.Dispose();
            Attributes.Dispose();

            return Adjusted;
        }

        public static Bitmap GrayScale(Bitmap Bmp)
        {
            MyDebug.Write(">>>ImageParser::GrayScale");
            // The clone to 32bpp ARGB lets SetPixel work, since it throws on indexed pixel
            // formats.
            Bitmap Grayscale = Bmp.Clone(new Rectangle(0, 0, Bmp.Width, Bmp.Height), System.Drawing.Imaging.PixelFormat.Format32bppArgb);   //Create a new Clone
            for (int y = 0; (y <= (Grayscale.Height - 1)); y++)
            {
                for (int x = 0; (x <= (Grayscale.Width - 1)); x++)
                {
                    Color pixel = Grayscale.GetPixel(x, y);
                    // Integer division truncates: (10+20+31)/3 = 20. FromArgb with three values
                    // sets alpha to 255, so any transparency is lost.
                    int avg = (pixel.R + pixel.G + pixel.B) / 3;
                    Grayscale.SetPixel(x, y, Color.FromArgb(avg, avg, avg)); //calculate avereage
                }
            }
            return Grayscale;
        }

    }
}
