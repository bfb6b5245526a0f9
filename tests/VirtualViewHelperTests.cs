/*
 * Runs VirtualViewHelper in its own folder against a generated two-page PDF and a file that only
 * begins like a PDF. The tests feed it virtualview commands and check the printed progress, page
 * count, text and errors, with optional INI settings and environment variables.
 */
using System.Collections.Generic;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;

public class VirtualViewHelperTests
{
    static string Run(string commands, string ini = null, Dictionary<string, string> env = null)
    {
        string folder = Programs.NewFolder("VirtualViewHelper");
        if (ini != null) Programs.Write(folder, "VirtualView.ini", ini);
        var pdf = new PdfDocumentBuilder();
        var font = pdf.AddStandard14Font(Standard14Font.Helvetica);
        pdf.AddPage(UglyToad.PdfPig.Content.PageSize.A4).AddText("First page of the report.", 12, new PdfPoint(50, 700), font);
        pdf.AddPage(UglyToad.PdfPig.Content.PageSize.A4).AddText("Closing words on page two.", 12, new PdfPoint(50, 700), font);
        System.IO.File.WriteAllBytes(System.IO.Path.Combine(folder, "report.pdf"), pdf.Build());
        Programs.Write(folder, "broken.pdf", "%PDF-1.4 this is not a PDF");
        string output = Programs.Run(folder, "VirtualViewHelper.exe", commands, out int exitCode, env);
        // Exit code 1 is expected only when the test sets VIRTUALVIEW_RUNNING, otherwise 0.
        Assert.Equal(env != null && env.ContainsKey("VIRTUALVIEW_RUNNING") ? 1 : 0, exitCode);
        return output;
    }

    [Fact]
    public void VirtualViewReadsAPdfWithItsPagesAndProgressAndCancelsIt()
    {
        string output = Run("virtualview read report.pdf\nvirtualview cancel\nvirtualview read report.pdf\nvirtualview camera\n");
        // Progress begins with 0 of the page count and then counts each page; the text of both
        // pages is joined with no separator.
        Assert.Contains("> virtualview read report.pdf\nprogress: 0 of 2\nprogress: 1\nprogress: 2\npages: 2\ntext: First page of the report.Closing words on page two.\n", output);
        // After cancel, the next read stops after the page count and returns empty text with a
        // progressCanceled error.
        Assert.Contains("> virtualview read report.pdf\nprogress: 0 of 2\npages: 2\nerror: progressCanceled\ntext: \n", output);
        Assert.Contains("device selected: Stand-in camera (CameraDeviceType)\nscan: \n", output);
    }

    [Fact]
    public void PdfsAsImagesReadsOnlyTheImagesAndABrokenPdfFails()
    {
        // With PDFsAsImages=1 a PDF that holds only text yields empty text, and the malformed file
        // makes the call fail.
        string output = Run("virtualview read report.pdf\nvirtualview read broken.pdf\n", "[Options]\nPDFsAsImages=1\n");
        Assert.Contains("> virtualview read report.pdf\ntext: \n", output);
        Assert.Contains("> virtualview read broken.pdf\ncall failed:", output);
    }

    [Fact]
    public void WhenItsLogCannotBeWrittenTheHelperStillReads()
    {
        // temp is pointed at a folder that does not exist, so the log cannot be written, yet the
        // text still comes back.
        string output = Run("virtualview read report.pdf\n", env: new Dictionary<string, string> { { "temp", "/nonexistent/folder" } });
        Assert.Contains("text: First page of the report.Closing words on page two.\n", output);
    }

    [Fact]
    public void WithoutVirtualViewTheHelperExits()
    {
        Run("virtualview camera\n", env: new Dictionary<string, string> { { "VIRTUALVIEW_RUNNING", "0" } });
    }
}
