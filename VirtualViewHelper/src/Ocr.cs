/*
 * Extracts text from a dynamic source: an existing file path, a Bitmap, a window handle passed as
 * a string, or else the clipboard image. File paths are routed by extension to the PDF, Word,
 * image or generic stream parser. Every other source is turned into a Bitmap and read by
 * ImageParser. Progress on Program.vv_so is closed before returning.
 */
using System;
using System.Linq;
using System.IO;
using System.Drawing;

namespace VirtualViewHelper {
	class Ocr {
		public String PerformOcr(dynamic source) {
			MyDebug.Write(">>>PerformOcr: " + source);
			String result = String.Empty;
			// the pages of one source share their best orientation; another source finds its own
			ImageParser.bestOrientation = 0;

			MyDebug.Write("\tfile exists? " + File.Exists(Convert.ToString(source)));
			// A string that names no existing file falls through to the image branch, where it is
			// read as a window handle.
			if (File.Exists(Convert.ToString(source))) {
				
				Program.vv_so.File = source;
				string extension = Path.GetExtension(source).ToLower();
				MyDebug.Write("\tis file: " + extension);
				switch (extension) {
					case ".pdf":
						result = PdfParser.Parse(source);
						break;
					case ".doc":
					case ".docx":
						result = DocParser.Parse(source);
						break;
					default:
						if (IsImage(source)) {
							MyDebug.Write("\timage file");
							using (Bitmap image = Bitmap.FromFile(source)) {
								result = ImageParser.Parse(image);
							}
						} else {
							MyDebug.Write("\tunknown file");
							Filter filter = new Filter();
							using (FileStream stream = File.OpenRead(source)) {
								result = filter.ParseStream(stream);
							}
						}

						break;
				}
			} else { // is image
				MyDebug.Write("\tis image");
				Bitmap image = null;

				if (source is Bitmap) {
					MyDebug.Write("\t\tbitmap");
					image = source;
				} else if (!String.IsNullOrEmpty(source)) { // hwnd
					MyDebug.Write("\t\thwnd");
					image = this.CaptureWindow(new IntPtr(Convert.ToInt32(source)));
				} else { //clipboard
					MyDebug.Write("\t\tclipboard");
					image = (Bitmap)System.Windows.Forms.Clipboard.GetImage();
				}

				// finally
				if (image != null) {
					result = ImageParser.Parse(image);
					// Only images created here are disposed; a Bitmap passed in stays owned by the
					// caller.
					if (!(source is Bitmap)) {
						image.Dispose();
					}
				}

			}

			Program.vv_so.CloseProgress();
			return result;
		}

		public Bitmap CaptureWindow(IntPtr handle) {
			NativeMethods.RECT rc = new NativeMethods.RECT();
			NativeMethods.GetWindowRect(handle, ref rc);
			// Size comes from screen coordinates, e.g. left 100 and right 900 give a width of 800.
			int w = rc.right - rc.left;
			int h = rc.bottom - rc.top;
			WindowEyes.Window window = Program.weapp.FindWindow(handle.ToInt32());

			if (window != null) {
				WindowEyes.WindowRectangle wr = window.rectangle;
			}

			int width = w, height = h;
			Bitmap result = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
			using (Graphics graphics = Graphics.FromImage(result)) {
				// Copies whatever is on screen inside that rectangle, so windows overlapping it
				// are captured as well.
				graphics.CopyFromScreen(rc.left, rc.top, 0, 0, result.Size, CopyPixelOperation.SourceCopy);
				// Each capture overwrites ss.tiff in the temp folder.
				result.Save(System.Environment.GetEnvironmentVariable("temp") + @"\ss.tiff", System.Drawing.Imaging.ImageFormat.Tiff);
			}

			return result;
		}

		private static Boolean IsImage(String source) {
			Boolean result = false;

			if(!String.IsNullOrEmpty(source)) {
				string extension = Path.GetExtension(source).ToLower();
				// The extension is lowercased first, so ".JPG" matches, and Contains(".tif")
				// accepts both ".tif" and ".tiff".
				result = (extension.Equals(".jpg") || extension.Equals(".gif") || extension.Equals(".bmp") || extension.Equals(".png") || extension.Contains(".tif"));
			}

			return result;
		}

	}
}
