/*
 * Turns an element's inline CSS style values for font and color into localized description text
 * drawn from Program.myWindowEyes.myStrings. The constructor does all the work at once: it reads
 * Element.element.Style and fills the public string fields, and sends color values through
 * ConvertToColor and TranslateColor. ToString then joins the non-empty fields. The extra weight,
 * alignment, decoration, hex and hsl parts appear only if Program.advancedOptions is set when the
 * object is built; a later change to that flag does not rebuild the fields.
 */
using System;
using System.Windows.Forms;
using HtmlAgilityPack;
using System.Drawing;

namespace BrowseModeEnhance
{
    public class ElementFont
    {
        // Fields
        Element element;
        public string family = string.Empty;
        public string size = string.Empty;
        public string style = string.Empty;
        public string foreground = string.Empty;
        public string background = string.Empty;

        // Constructors
        public ElementFont() { }
        /// <summary>
        /// Requires a non-null element whose Style indexer returns the CSS value strings. The
        /// background is chosen in this order: an image url, then the exact lowercase
        /// "transparent", then a parsed color.
        /// </summary>
        public ElementFont(Element _element)
        {
            family = string.Empty;
            size = string.Empty;
            style = string.Empty;
            foreground = string.Empty;
            background = string.Empty;
            element = _element;

            // element must be assigned before these calls, because every getter reads
            // element.element.Style.
            family = GetFontFamily();
            size = GetFontSize();
            style = GetFontStyle();

            foreground = GetColor(element.element.Style["color"]);
            string imageStyle = element.element.Style["background-image"];
            if (imageStyle.ToLower().Contains("url"))
            {
                // The IMAGE template gets the whole background-image value in place of %1, not
                // only the url.
                this.background = ((string)Program.myWindowEyes.myStrings["IMAGE"]).Replace("%1", imageStyle);
            }
            else
            {
                string colorStyle = element.element.Style["background-color"];
                if (colorStyle.Equals("transparent"))
                    this.background = (string)Program.myWindowEyes.myStrings["NO_COLOR"];
                else
                    background = GetColor(colorStyle);
            }
        }

        #region Methods
        /// <summary>
        /// Adds one DETAIL_FORMAT label and value pair for each non-empty field, in a fixed order:
        /// family, size, style, foreground, background. It returns an empty string when every field
        /// is empty.
        /// </summary>
        public override string ToString()
        {
            string fontProperties = string.Empty;

            if (!string.IsNullOrEmpty(family))
                fontProperties += string.Format(General.DETAIL_FORMAT, (string)Program.myWindowEyes.myStrings["ELEMENT_PROPERTIES_FONTFAMILY"], family);

            if (!string.IsNullOrEmpty(size))
                fontProperties += string.Format(General.DETAIL_FORMAT, (string)Program.myWindowEyes.myStrings["ELEMENT_PROPERTIES_FONTSIZE"], size);

            if (!string.IsNullOrEmpty(style))
                fontProperties += string.Format(General.DETAIL_FORMAT, (string)Program.myWindowEyes.myStrings["ELEMENT_PROPERTIES_FONTSTYLE"], style);

            if (!string.IsNullOrEmpty(foreground))
                fontProperties += string.Format(General.DETAIL_FORMAT, (string)Program.myWindowEyes.myStrings["ELEMENT_PROPERTIES_FOREGROUND"], foreground);

            if (!string.IsNullOrEmpty(background))
                fontProperties += string.Format(General.DETAIL_FORMAT, (string)Program.myWindowEyes.myStrings["ELEMENT_PROPERTIES_BACKGROUND"],background);

            return fontProperties;
        }
        private string GetFontFamily()
        {
            string temp = element.element.Style["font-family"];
            if (string.IsNullOrEmpty(temp))
                return string.Empty;
            else
                return temp;
        }
        private string GetFontSize()
        {
            string temp = element.element.Style["font-size"];
            if (string.IsNullOrEmpty(temp))
                return string.Empty;
            else
                return temp;
        }
        /// <summary>
        /// font-style is added with no separator, and each advanced property is prefixed with ", ".
        /// With advanced options on, "italic" plus weight "bold" gives "italic, " followed by the
        /// WEIGHT template with "bold" in place of %1.
        /// </summary>
        private string GetFontStyle()
        {
            string properties = string.Empty;
            string temp;

            temp = element.element.Style["font-style"];
            if (!string.IsNullOrEmpty(temp))
                properties += temp;

            temp = element.element.Style["font-weight"];
            if (!string.IsNullOrEmpty(temp))
                if (Program.advancedOptions)
                    properties += ", " + ((string)Program.myWindowEyes.myStrings["WEIGHT"]).Replace("%1", temp);

            temp = element.element.Style["text-align"];
            if (!string.IsNullOrEmpty(temp))
                if (Program.advancedOptions)
                    properties += ", " + ((string)Program.myWindowEyes.myStrings["ALIGN"]).Replace("%1", temp);


            temp = element.element.Style["text-decoration"];
            if (!string.IsNullOrEmpty(temp))
                if (Program.advancedOptions)
                    properties += ", " + ((string)Program.myWindowEyes.myStrings["DECORATION"]).Replace("%1", temp);

            if (string.IsNullOrEmpty(properties))
                return string.Empty;
            else
                return properties;
        }
        /// <summary>
        /// Always builds the dictionary name and then ", rgb(...)". When that name is empty, the
        /// result starts with the comma. For "red" with advanced options on, it adds ", #FF0000,
        /// hsl(0,100%,50%)".
        /// </summary>
        private string GetColor(string strColor)
        {
            Color color = ConvertToColor(strColor);
            string appendString = string.Empty;

            appendString = appendString + TranslateColor(color, Enums.ColorType.name);
            appendString = appendString + ", " + TranslateColor(color, Enums.ColorType.rgb);

            if (Program.advancedOptions)
                appendString = appendString + ", " + TranslateColor(color, Enums.ColorType.hex);

            if (Program.advancedOptions)
                appendString = appendString + ", " + TranslateColor(color, Enums.ColorType.hsl);

            if (string.IsNullOrEmpty(appendString))
                return string.Empty;
            else
                return appendString;
        }
        private Color ConvertToColor(string strColor)
        {
            // Removes all whitespace and lowercases, so "RGB( 10, 20, 30 )" becomes
            // "rgb(10,20,30)" before the format checks below.
            strColor = System.Text.RegularExpressions.Regex.Replace(strColor, @"\s+", "").ToLower();
            Color color = new Color();

            if (strColor.Contains("#"))
                color = System.Drawing.ColorTranslator.FromHtml(strColor);
            else if (strColor.Contains("rgb"))
            {
                // Takes the first three runs of digits as R, G, B. Any fourth value, such as the
                // alpha in rgba, is ignored.
                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("(\\d+)");
                System.Text.RegularExpressions.MatchCollection matches = regex.Matches(strColor);

                // With fewer than three numbers, color stays a default Color and all its
                // components read as 0.
                if (matches.Count > 2)
                    color = System.Drawing.Color.FromArgb(Convert.ToInt32(matches[0].Value), Convert.ToInt32(matches[1].Value), Convert.ToInt32(matches[2].Value));
            }
            else if (strColor.Contains("hsl"))
            {
                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("(\\d+)");
                System.Text.RegularExpressions.MatchCollection matches = regex.Matches(strColor);

                if (matches.Count > 2)
                {
                    // CSS hue runs 0 to 360 and saturation and lightness 0 to 100, but Windows HLS
                    // uses 0 to 240. The arguments go as hue, luminance, saturation, so lightness
                    // (matches[2]) comes before saturation (matches[1]). hsl(120,100%,50%) passes
                    // 80, 120 and 240; integer division truncates.
                    int intHLS = NativeMethods.ColorHLSToRGB(Convert.ToUInt32(matches[0].Value) * 240 / 360, Convert.ToUInt32(matches[2].Value) * 240 / 100, Convert.ToUInt32(matches[1].Value) * 240 / 100);
                    color = System.Drawing.ColorTranslator.FromWin32(intHLS);
                }
            }
            else
                color = System.Drawing.Color.FromName(strColor);

            return color;
        }
        private string TranslateColor(Color color, Enums.ColorType colorType)
        {
            string retval = string.Empty;

            switch (colorType)
            {
                case Enums.ColorType.hex:
                    retval = String.Format("#{0}{1}{2}", color.R.ToString("X2"), color.G.ToString("X2"), color.B.ToString("X2"));
                    break;
                case Enums.ColorType.rgb:
                    retval = String.Format("rgb({0},{1},{2})", color.R, color.G, color.B);
                    break;
                case Enums.ColorType.hsl:
                    // ToWin32 yields a COLORREF in 0x00BBGGRR layout, which ColorRGBToHLS expects.
                    uint TempHSLColor = System.Convert.ToUInt32(System.Drawing.ColorTranslator.ToWin32(color));

                    uint H = 0;
                    uint L = 0;
                    uint S = 0;
                    NativeMethods.ColorRGBToHLS(TempHSLColor, ref H, ref L, ref S);

                    // Scales the 0 to 240 HLS values back to CSS ranges. For pure red, H=0, L=120
                    // and S=240 give hsl(0,100%,50%).
                    retval = String.Format("hsl({0},{1}%,{2}%)", H * 360 / 240, S * 100 / 240, L * 100 / 240);
                    break;
                case Enums.ColorType.name:
                    {
                        // Asks the screen reader's active color dictionaries for a name. If there
                        // is no dictionary or no matching entry, retval stays empty.
                        WindowEyes.ColorDictionaries colordict;
                        colordict = Program.myWindowEyes.weapp.ActiveColorDictionaries;
                        if (colordict != null)
                        {
                            WindowEyes.ColorEntry ColorEntry;
                            ColorEntry = colordict.LookUp(Program.myWindowEyes.weapp.Color(color.R, color.G, color.B), true);
                            if (ColorEntry != null)
                                retval = ColorEntry.Translation;
                        }
                    }
                    break;
                default:
                    // None of GetColor's four calls reaches this branch, since each passes hex,
                    // rgb, hsl or name.
                    retval = color.Name;
                    break;
            }

            return retval;
        }
        #endregion
    }
}
