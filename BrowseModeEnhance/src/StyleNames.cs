namespace BrowseModeEnhance
{
    /// <summary>
    /// The style properties that the element properties dialog lists.
    /// </summary>
    public static class StyleNames
    {
        /// <summary>
        /// Hyphenated CSS property names, as they appear in style sheets.
        /// </summary>
        public static readonly string[] styles =
        {
            "background-color", "background-image", "color", "display", "font-family", "font-size", "font-style",
            "font-weight", "height", "text-align", "text-decoration", "visibility", "width"
        };
    }
}
