namespace BoardUtilities.Globalization
{
    /// <summary>
    /// Texts in the current language
    /// </summary>
    public static class Localize
    {
        /// <summary>
        /// The text in the current language; no catalogue of translations exists, so the text itself
        /// </summary>
        /// <param name="text">Text to translate</param>
        /// <returns>The translated text</returns>
        public static string Me(string text)
        {
            return text;
        }
    }
}
