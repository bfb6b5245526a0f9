/*
 * Speaks short status messages through the shared Program.myWindowEyes.weapp object, calling
 * Silence before each Speak.
 */
namespace BrowseModeEnhance
{
    class Speech
    {
        /// <summary>
        /// These numeric IDs are passed to get_ResourceString to fetch the text for the wrap
        /// messages.
        /// </summary>
        const int IDS_WRAP_FROM_TOP = 978;
        const int IDS_WRAP_FROM_BOTTOM = 979;
        public static void WrapFromTop()
        {
            Program.myWindowEyes.weapp.Speech.Silence();
            Program.myWindowEyes.weapp.Speech.Speak(Program.myWindowEyes.weapp.get_ResourceString(IDS_WRAP_FROM_TOP));
        }
        public static void WrapFromBottom()
        {
            Program.myWindowEyes.weapp.Speech.Silence();
            Program.myWindowEyes.weapp.Speech.Speak(Program.myWindowEyes.weapp.get_ResourceString(IDS_WRAP_FROM_BOTTOM));
        }
        public static void NoPlacemarker()
        {
            Program.myWindowEyes.weapp.Speech.Silence();
            // This message comes from the myStrings lookup by the key NO_PLACEMARKER, not from a
            // resource ID like the wrap messages.
            Program.myWindowEyes.weapp.Speech.Speak(Program.myWindowEyes.myStrings("NO_PLACEMARKER"));
        }
    }
}
