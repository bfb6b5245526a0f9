// The host declarations that stubs/ links carry [TypeIdentifier], which makes the C# compiler treat them as
// embedded interop types that no other assembly can use. Here they are ordinary types shared by every part, so in
// their namespaces the attribute names this plain marker instead (namespace members win over using directives).
using System;

namespace WindowEyes
{
    [AttributeUsage(AttributeTargets.All)]
    class TypeIdentifierAttribute : Attribute
    {
        public TypeIdentifierAttribute() { }
        public TypeIdentifierAttribute(string scope, string identifier) { }
    }
}

namespace ISimpleDOM
{
    [AttributeUsage(AttributeTargets.All)]
    class TypeIdentifierAttribute : WindowEyes.TypeIdentifierAttribute { }
}

namespace UIAutomationClient
{
    [AttributeUsage(AttributeTargets.All)]
    class TypeIdentifierAttribute : WindowEyes.TypeIdentifierAttribute
    {
        public TypeIdentifierAttribute() { }
        public TypeIdentifierAttribute(string scope, string identifier) { }
    }
}

namespace WIA
{
    [AttributeUsage(AttributeTargets.All)]
    class TypeIdentifierAttribute : WindowEyes.TypeIdentifierAttribute
    {
        public TypeIdentifierAttribute() { }
        public TypeIdentifierAttribute(string scope, string identifier) { }
    }
}

namespace Microsoft.Office.Interop.Word
{
    [AttributeUsage(AttributeTargets.All)]
    class TypeIdentifierAttribute : WindowEyes.TypeIdentifierAttribute
    {
        public TypeIdentifierAttribute() { }
        public TypeIdentifierAttribute(string scope, string identifier) { }
    }
}
