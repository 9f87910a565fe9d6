/*
 * Loads the appSettings of the running assembly's config file into a name/value collection. Init
 * replaces that collection wholesale and Get reads it, so Get returns its default for any key
 * until Init has run.
 */
using System.Collections.Specialized;
using System.Configuration;

namespace ValleVan.Helper
{
    /// <summary>
    /// The program's settings: the appSettings of its own config file (ValleVan.ToolsHelper.exe.config).
    /// </summary>
    static class AppSettings
    {
        static NameValueCollection settings = new NameValueCollection();

        public static void Init()
        {
            settings = new NameValueCollection();
            Configuration config = ConfigurationManager.OpenExeConfiguration(typeof(AppSettings).Assembly.Location);
            foreach (KeyValueConfigurationElement entry in config.AppSettings.Settings)
                settings[entry.Key] = entry.Value;
        }

        public static string Get(string key, string defaultValue)
        {
            // NameValueCollection gives null for a missing key, so ?? substitutes the caller's
            // default.
            return settings[key] ?? defaultValue;
        }
    }
}
