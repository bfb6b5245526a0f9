using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

// Starts a part's program as the README does: under Mono, fed with Window-Eyes host commands on standard input,
// from a copy of its build output in a folder of its own (the programs keep INI and XML files beside the exe).
static class Programs
{
    public static string NewFolder(string part)
    {
        // Four levels up from the test's own bin folder is the root that holds each part's net48
        // Debug output.
        string from = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", part, "bin", "Debug", "net48"));
        string to = Path.Combine(Path.GetTempPath(), "wetest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(to);
        // INI files and saved placemarkers are left out, so each test starts with no settings and
        // writes its own.
        foreach (string file in Directory.GetFiles(from))
            if (!file.EndsWith(".ini") && !file.EndsWith("Placemarkers.xml")) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        return to;
    }

    public static string Write(string folder, string name, string text)
    {
        string path = Path.Combine(folder, name);
        File.WriteAllText(path, text);
        return path;
    }

    public static string Run(string folder, string exe, string commands, out int exitCode, IDictionary<string, string> env = null)
    {
        var info = new ProcessStartInfo("mono", Path.Combine(folder, exe))
        {
            UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            WorkingDirectory = folder,
        };
        // Mono then resolves paths without regard to case or slash direction, as the Windows
        // programs write them.
        info.EnvironmentVariables["MONO_IOMAP"] = "all";
        // The child's temporary files land in the test folder.
        info.EnvironmentVariables["temp"] = folder;
        foreach (var pair in env ?? new Dictionary<string, string>()) info.EnvironmentVariables[pair.Key] = pair.Value;
        using (var p = Process.Start(info))
        {
            // Standard error is read and dropped so a full pipe cannot stall the child.
            p.ErrorDataReceived += (s, e) => { };
            p.BeginErrorReadLine();
            // All commands go at once and stdin is then closed, so the program reads to end of
            // input. Carriage returns from verbatim strings are removed.
            p.StandardInput.Write(commands.Replace("\r", ""));
            p.StandardInput.Close();
            // Reading to the end before waiting avoids a deadlock on a full output pipe. A child
            // still running after 60 seconds fails the test.
            string output = p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(60000), "the program did not end");
            exitCode = p.ExitCode;
            return output;
        }
    }
}
