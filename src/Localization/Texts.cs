/*
 * Picks one of four translations by the current UI culture's two-letter language code; German,
 * English and Dutch match exactly, and every other language gets French.
 */
namespace Localization
{
    internal static class Texts
    {
        public static string Pick(string german, string english, string dutch, string french)
        {
            switch(System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
            {
                case "de": return german;
                case "en": return english;
                case "nl": return dutch;
                default: return french;
            }
        }
    }
}
