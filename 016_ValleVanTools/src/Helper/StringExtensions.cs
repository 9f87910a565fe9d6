/*
 * Base64 extensions on strings, used for passwords kept in ini files; they hand on to
 * ConfigReader's encoding so both store the same text.
 */
using ValleVan.Tools;

namespace ValleVan.Helper
{
    public static class StringExtensions
    {
        public static string EncodeToBase64(this string orig)
        {
            return ConfigReader.EncodeToBase64(orig);
        }

        public static string EncodeFromBase64(this string b64)
        {
            return ConfigReader.EncodeFromBase64(b64);
        }
    }
}
