/*
 * Groups the enumerations the program shares: exit codes, browser hosts, element kinds, color
 * notations and two pm settings. Every member has an explicit value, and zero is the default in
 * each.
 */
namespace BrowseModeEnhance
{
    public class Enums
    {
        public enum ExitCode
        {
            alreadyRunning = 1,
            cantInitMyWindowEyes = 2,
            exceptionLoadingRunning = 3
        }
        /// <summary>
        /// Host picks the branch in ElementText.GetText; unknown matches no branch, so its text is
        /// empty.
        /// </summary>
        public enum Host
        {
            unknown = 0,
            ie = 1,
            mozilla = 2,
            chrome = 3
        }
        public enum ElementType
        {
            unknown = 0,
            link = 1,
            image = 2,
            input = 3,
            tablecell = 4
        }
        public enum ColorType
        {
            name = 0,
            hex = 1,
            rgb = 2,
            hsl = 3
        }
        public enum pmAppliesTo
        {
            domain = 0,
            webpage = 1
        }
        public enum pmWrapped
        {
            none = 0,
            top = 1,
            bottom = 2
        }
    }
}
