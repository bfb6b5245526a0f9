/*
 * Extracts plain text from a stream by loading a Windows IFilter chosen by file extension.
 * ParseStream picks the extension, loads the filter, and hands it the stream's bytes as an
 * in-memory IStream through IPersistStream. It then initialises the filter and passes it to
 * GetChunk, which walks the chunks and calls GetText for each text chunk. Failures do not throw to
 * the caller: they set Program.vv_so.Error from Program.errorCodes and return whatever text was
 * gathered, which may be empty. The filter field holds the COM object for one ParseStream call and
 * is released at its end.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace VirtualViewHelper
{
    class Filter
    {
        /// <summary>
        /// Filled by LoadIFilter through its ref argument and released at the end of ParseStream.
        /// </summary>
        NativeMethods.IFilter filter = null;

        public Filter()
        {
        }

        public string ParseStream(Stream parseStream)
        {
            MyDebug.Write("> > > ParseStream");
            string ret = string.Empty;

            // The extension alone decides which filter loads; a FileStream named scan.pdf gives
            // ".pdf". Any other stream, such as the MemoryStream from ImageParser, keeps ".tiff".
            // The check is for the exact type, so a class derived from FileStream also keeps
            // ".tiff".
            string ext = ".tiff";
            if (parseStream.GetType() == typeof(FileStream))
            {
                ext = Path.GetExtension(((FileStream)parseStream).Name);
            }
            MyDebug.Write("\text: " + ext);

            // Starting at E_FAIL means an exception thrown by LoadIFilter leads to the error
            // branch below.
            NativeMethods.FilterReturnCodes result = NativeMethods.FilterReturnCodes.E_FAIL;
            try
            {
                result = NativeMethods.LoadIFilter(ext, null, ref filter);
            }
            catch (Exception e)
            {
                MyDebug.Exception(e);
            }
            MyDebug.Write("\tresult: " + result);

            if (result == NativeMethods.FilterReturnCodes.S_OK)
            {
                // The array is sized to the whole Length and filled from the current position, so
                // the stream must be at position 0; ImageParser rewinds before every call.
                Byte[] streamBytes = new Byte[parseStream.Length];
                parseStream.Read(streamBytes, 0, streamBytes.Length);
                IntPtr source = Marshal.AllocHGlobal(streamBytes.Length);
                if (source != IntPtr.Zero)
                {
                    Marshal.Copy(streamBytes, 0, source, streamBytes.Length);
                    // SHCreateMemStream builds a read/write memory IStream holding a copy of the
                    // given bytes, which the filter then loads.
                    IStream ifstream = NativeMethods.SHCreateMemStream(streamBytes, (uint)streamBytes.Length);
                    try
                    {
                        // The cast queries the COM object for IPersistStream; a filter without it
                        // throws InvalidCastException, caught below, which leaves ret empty and
                        // sets the "exception" error.
                        NativeMethods.IPersistStream istream = (NativeMethods.IPersistStream)filter;
                        istream.Load(ifstream);
                        // The flags ask for canonical paragraphs, hyphens and spaces, hard line
                        // breaks and attribute output; zero attributes and a null attribute
                        // pointer are passed, and the returned flags are not used.
                        filter.Init(NativeMethods.FilterInit.IFILTER_INIT_CANON_PARAGRAPHS |
                            NativeMethods.FilterInit.IFILTER_INIT_HARD_LINE_BREAKS |
                            NativeMethods.FilterInit.IFILTER_INIT_CANON_HYPHENS |
                            NativeMethods.FilterInit.IFILTER_INIT_CANON_SPACES |
                            NativeMethods.FilterInit.IFILTER_INIT_APPLY_INDEX_ATTRIBUTES |
                            NativeMethods.FilterInit.IFILTER_INIT_APPLY_CRAWL_ATTRIBUTES |
                            NativeMethods.FilterInit.IFILTER_INIT_APPLY_OTHER_ATTRIBUTES |
                            NativeMethods.FilterInit.IFILTER_INIT_INDEXING_ONLY |
                            NativeMethods.FilterInit.IFILTER_INIT_SEARCH_LINKS |
                            NativeMethods.FilterInit.IFILTER_INIT_FILTER_OWNED_VALUE_OK |
                            NativeMethods.FilterInit.IFILTER_INIT_FILTER_AGGRESSIVE_BREAK |
                            NativeMethods.FilterInit.IFILTER_INIT_DISABLE_EMBEDDED |
                            NativeMethods.FilterInit.IFILTER_INIT_EMIT_FORMATTING, 0, new IntPtr(0), out NativeMethods.FilterFlags scode);
                        ret = GetChunk(filter);
                    }
                    catch (Exception e)
                    {
                        MyDebug.Exception(e);
                    }

                    Marshal.FreeHGlobal(source);
                }
                else
                {
                    Program.vv_so.Error = Program.errorCodes["errorAlloc"];
                }
            }
            else
            {
                // Any extension containing ".tif" maps to noTiffFilter, so ".tif" and ".tiff" both
                // do; ".pdf" maps to noFilter.
                Program.vv_so.Error = Program.errorCodes[ext.Contains(".tif") ? "noTiffFilter" : "noFilter"];
            }

            if (filter != null)
            {
                // After the wrapper is released, the forced collection and the finalizer wait
                // finish pending finalization before returning; ImageParser can call ParseStream
                // up to four times in a row for one image.
                Marshal.ReleaseComObject(filter);
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }

            MyDebug.Write("< < < ParseStream: Done");
            return ret;
        }

        /// <summary>
        /// Collects text until the filter reports end of chunks. Text chunks are appended, followed
        /// by CRLF when the chunk ends a paragraph, and value chunks are skipped. Any other return
        /// code sets parseError and returns the text gathered so far.
        /// </summary>
        private string GetChunk(NativeMethods.IFilter filter)
        {
            StringBuilder sb = new StringBuilder();
            NativeMethods.FilterReturnCodes ret = NativeMethods.FilterReturnCodes.E_FAIL;
            NativeMethods.StatChunk chunk = new NativeMethods.StatChunk();
            while (true)
            {
                try
                {
                    ret = filter.GetChunk(out chunk);
                }
                catch (Exception e)
                {
                    MyDebug.Exception(e);
                    // MyDebug.Exception has already set the "exception" error; mapping to E_FAIL
                    // sends this case to the last branch, which overwrites it with parseError.
                    ret = NativeMethods.FilterReturnCodes.E_FAIL;
                }

                if (ret == NativeMethods.FilterReturnCodes.S_OK)
                {
                    switch(chunk.flags)
                    { 
                        case NativeMethods.ChunkState.CHUNK_TEXT:

                            sb.Append(GetText(filter, chunk));
                            if (chunk.breakType == NativeMethods.ChunkBreaktype.CHUNK_EOP)
                            {
                                sb.Append("\r\n");
                            }
                            break;
                        case NativeMethods.ChunkState.CHUNK_VALUE:
                            break;
                        case NativeMethods.ChunkState.CHUNK_FILTER_OWNED_VALUE:
                            break;
                    }
                }
                else if (ret == NativeMethods.FilterReturnCodes.FILTER_E_END_OF_CHUNKS)
                {
                    // GetText is called once more with the chunk from the last call, and whatever
                    // it returns is appended before the result is returned.
                    sb.Append(GetText(filter, chunk));

                    return sb.ToString();
                }
                else
                {
                    Program.vv_so.Error = Program.errorCodes["parseError"];
                    return sb.ToString();
                }
            }
        }

        /// <summary>
        /// Repeatedly asks the filter for text from the current chunk. The loop continues only
        /// while the code is S_OK; LAST_TEXT, NO_MORE_TEXT, NO_TEXT or any other code ends it.
        /// </summary>
        private string GetText(NativeMethods.IFilter filter, NativeMethods.StatChunk chunk)
        {
            StringBuilder sb = new StringBuilder();
            NativeMethods.FilterReturnCodes ret = NativeMethods.FilterReturnCodes.S_OK;
            while (ret == NativeMethods.FilterReturnCodes.S_OK)
            {
                // Reset on every pass, because GetText uses maxChars as the buffer capacity going
                // in and overwrites it with the count of characters written.
                uint maxChars = 64 * 1024;
                StringBuilder buffer = new StringBuilder((int)maxChars);
                ret = filter.GetText(ref maxChars, buffer);
                if (ret == NativeMethods.FilterReturnCodes.S_OK || ret == NativeMethods.FilterReturnCodes.FILTER_S_LAST_TEXT)
                {
                    if (maxChars > 0 && buffer.Length > 0)
                    {
                        // Takes the smaller of the reported count and the marshalled buffer
                        // length. If the filter reports 120 but the buffer holds 100 characters,
                        // only 100 are appended.
                        if (buffer.Length < maxChars)
                            maxChars = (uint)buffer.Length;

                        sb.Append(buffer.ToString(0, (int)maxChars));
                    }
                }

                if (ret == NativeMethods.FilterReturnCodes.FILTER_E_NO_TEXT)
                {
                    // NO_TEXT discards the text gathered by earlier passes of this call, so the
                    // method returns an empty string.
                    sb.Clear();
                    break;
                }
                else if (ret == NativeMethods.FilterReturnCodes.FILTER_S_LAST_TEXT || ret == NativeMethods.FilterReturnCodes.FILTER_E_NO_MORE_TEXT)
                {
                    break;
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Loops over GetValue for the current chunk. Each pass allocates an unmanaged block the
        /// size of a PropVariant, writes a blank value into it, passes it by ref and frees it.
        /// NO_VALUES returns an empty string; LAST_VALUES or NO_MORE_VALUES returns the builder's
        /// contents.
        /// </summary>
        private string GetValue(NativeMethods.IFilter filter, NativeMethods.StatChunk chunk)
        {
            StringBuilder sb = new StringBuilder();
            NativeMethods.FilterReturnCodes ret = NativeMethods.FilterReturnCodes.S_OK;
            while (ret == NativeMethods.FilterReturnCodes.S_OK)
            {
                NativeMethods.PropVariant value = new NativeMethods.PropVariant();
                IntPtr valuePointer = Marshal.AllocHGlobal(Marshal.SizeOf(value));
                if (valuePointer != IntPtr.Zero)
                {
                    Marshal.StructureToPtr(value, valuePointer, false);
                    ret = filter.GetValue(ref valuePointer);
                    if (ret == NativeMethods.FilterReturnCodes.S_OK)
                    {
                        NativeMethods.PropVariant propertyValue = (NativeMethods.PropVariant)Marshal.PtrToStructure(valuePointer, typeof(NativeMethods.PropVariant));
                    }

                    Marshal.FreeHGlobal(valuePointer);
                }

                if (ret == NativeMethods.FilterReturnCodes.FILTER_E_NO_VALUES)
                {
                    return string.Empty;
                }
                else if (ret == NativeMethods.FilterReturnCodes.FILTER_S_LAST_VALUES || ret == NativeMethods.FilterReturnCodes.FILTER_E_NO_MORE_VALUES)
                {
                    return sb.ToString();
                }
            }

            return sb.ToString();
        }
    }
}
