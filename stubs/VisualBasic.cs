// Stand-in for Microsoft.VisualBasic's Information.TypeName: Debian's Mono does not ship the Visual Basic runtime
// assembly, and NuGet's Microsoft.VisualBasic has no Information class.
namespace Microsoft.VisualBasic
{
    public static class Information
    {
        public static string TypeName(object value) => value == null ? "Nothing" : value.GetType().Name;
    }
}
