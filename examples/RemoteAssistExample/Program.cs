using System;
using RemoteAssist.Resources;

// Prints a few Remote Assistance strings through the part's resource class.
class Program
{
    static void Main(string[] args)
    {
        Console.WriteLine(RemoteAssistStrings.IDS_MAIN_TITLE);
        Console.WriteLine(string.Format(RemoteAssistStrings.IDS_CONNECTED_TO, args.Length > 0 ? args[0] : "helper"));
        Console.WriteLine(RemoteAssistStrings.IDS_ASKFORHELP_STATIC_1);
        Console.WriteLine(RemoteAssistStrings.IDS_ERROR_5000);
    }
}
