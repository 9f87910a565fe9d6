/*
 * Reads and writes key/value settings in the running executable's .config file through
 * System.Configuration, with typed wrappers for strings, Base64 text, enums, ints and bools. One
 * shared instance is created lazily by GetInst, and it also records the program folder. Every
 * typed getter calls GetConfigString and every typed setter calls SaveConfigString. Each call
 * reopens the configuration and scans an AppSettingsSection for an exact key match, and setters
 * save the file at once. Overloads without a section name use "appSettings".
 */
using System;
using System.Text;
using System.Configuration;
using System.IO;
using System.Reflection;

namespace ValleVan.Tools
{
    public class ConfigReader
    {
        /// <summary>
        /// Shared instance, assigned inside the constructor, so building any instance, including a
        /// subclass, replaces it.
        /// </summary>
        private static ConfigReader __instance;
        public string ProgPath { get; set; }
        
        protected ConfigReader()
        {
            ConfigReader.__instance = this;
            // ProgPath is the folder holding the executing assembly's module, with a trailing
            // backslash so callers can append a file name directly, as DebugObserver does for
            // Exceptions.log.
            FileInfo info = new FileInfo(Assembly.GetExecutingAssembly().ManifestModule.FullyQualifiedName);
            this.ProgPath = info.DirectoryName + @"\";
        }

        public static ConfigReader GetInst()
        {
            // The constructor stores itself in __instance, so the result of the new expression
            // does not need to be kept. There is no locking around this check.
            if (ConfigReader.__instance == null)
                new ConfigReader();
            return ConfigReader.__instance;
        }

        public string GetConfigString(string key, string defaultValue)
        {
            return GetConfigString("appSettings", key, defaultValue);
        }
        public string GetConfigString(string section, string key, string defaultValue)
        {
            // Returns defaultValue when the section or key is missing, or when opening or casting
            // the section throws, for example when the named section is not an AppSettingsSection.
            // Keys are compared case-sensitively and the first match wins.
            string value = defaultValue;
            try
            {
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                AppSettingsSection appSection = (AppSettingsSection)config.GetSection(section);

                if (appSection != null)
                {
                    foreach (KeyValueConfigurationElement entry in appSection.Settings)
                    {
                        if (entry.Key == key)
                        {
                            value = entry.Value;
                            break;
                        }
                    }
                }
            }
            catch (Exception) { }
            return value;
        }

        public string GetConfigB64String(string key, string defaultValue)
        {
            return GetConfigB64String("appSettings", key, defaultValue);
        }

        public string GetConfigB64String(string section, string key, string defaultValue)
        {
            string password = "";

            // The default goes through the same Base64 decoding, so it must itself be Base64. An
            // empty result gives "" without decoding, while text that is not Base64 makes
            // FromBase64String throw to the caller.
            string passwordEnc = GetConfigString(section, key, defaultValue);
            if (passwordEnc.Length > 0) password = EncodeFromBase64(passwordEnc);

            return password;
        }

        public T GetConfigEnum<T>(string key, string defaultValue)
        {
            return this.GetConfigEnum<T>("appSettings", key, defaultValue);
        }

        public T GetConfigEnum<T>(string section, string key, string defaultValue)
        {
            // Tries in order: the stored value, then defaultValue, then default(T). Enum.Parse
            // here is case-sensitive and accepts names or numeric text. For example, a stored
            // "Bad" with defaultValue "Red" gives T's Red member if T has one, otherwise
            // default(T).
            T ret = default(T);
            try
            {
                string val = GetConfigString(section, key, defaultValue);
                ret = (T)Enum.Parse(typeof(T), val);
            }
            catch (System.Exception) { try { ret = (T)Enum.Parse(typeof(T), defaultValue); } catch (System.Exception) { } }
            return ret;
        }

        public int GetConfigInt(string key, int defaultValue)
        {
            return GetConfigInt("appSettings", key, defaultValue);
        }

        public int GetConfigInt(string section, string key, int defaultValue)
        {
            string value = GetConfigString(section, key, defaultValue.ToString());
            int ret = defaultValue;
            // Text that is not a number or is out of Int32 range, such as "12a" or "99999999999",
            // falls back to defaultValue.
            if (!Int32.TryParse(value, out ret)) ret = defaultValue;
            return ret;
        }

        public bool GetConfigBool(string key, bool defaultValue)
        {
            return GetConfigBool("appSettings", key, defaultValue);
        }

        public bool GetConfigBool(string section, string key, bool defaultValue)
        {
            // A missing key yields "0", which bool.TryParse rejects, so defaultValue is returned.
            // Only "true" or "false" in any letter case parse, and that matches what
            // SaveConfigBool writes through bool.ToString.
            string value = GetConfigString(section, key, "0");
            bool ret = defaultValue;
            if (!bool.TryParse(value, out ret)) ret = defaultValue;
            return ret;
        }

        public void SaveConfigString(string key, string val)
        {
            SaveConfigString("appSettings", key, val);
        }

        public void SaveConfigString(string section, string key, string val)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            AppSettingsSection appSection = (AppSettingsSection)config.GetSection(section);
            // An absent section is created and registered. A section of another type makes the
            // cast above throw, and here, unlike in the getters, nothing catches it.
            if (appSection == null)
            {
                appSection = new AppSettingsSection();
                config.Sections.Add(section, appSection);
            }

            if (appSection != null)
            {
                bool exist = false;
                // Every entry with a matching key is updated, not only the first. A new entry is
                // added only when none matched.
                foreach (KeyValueConfigurationElement entry in appSection.Settings)
                {
                    if (entry.Key == key)
                    {
                        entry.Value = val;
                        exist = true;
                    }
                }
                if (!exist)
                {
                    appSection.Settings.Add(key, val);
                }
              
                // Writes the whole configuration back to the executable's .config file on every
                // call.
                config.Save();
            }
        }

        public void SaveConfigB64String(string key, string psw)
        {
            SaveConfigB64String("appSettings", key, psw);
        }

        public void SaveConfigB64String(string section, string key, string psw)
        {
            SaveConfigString(section, key, EncodeToBase64(psw));
        }

        public void SaveConfigInt(string key, int val)
        {
            SaveConfigInt("appSettings", key, val);
        }

        public void SaveConfigInt(string section, string key, int val)
        {
            SaveConfigString(section, key, val.ToString());
        }

        public void SaveConfigBool(string key, bool val)
        {
            SaveConfigBool("appSettings", key, val);
        }

        public void SaveConfigBool(string section, string key, bool val)
        {
            SaveConfigString(section, key, val.ToString());
        }

        public void ClearSection(string section)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            AppSettingsSection appSection = (AppSettingsSection)config.GetSection(section);
            // Removes every key of the section and saves. A missing section is left alone and
            // nothing is saved.
            if (appSection != null)
            {
                appSection.Settings.Clear();
                config.Save();
            }
        }

        public void Refresh()
        {
            Refresh("appSettings");
        }

        public void Refresh(string section)
        {
            // Drops ConfigurationManager's cached copy of the section, so later reads through
            // ConfigurationManager load it again from disk.
            ConfigurationManager.RefreshSection(section);
        }

        /// <summary>
        /// Decodes Base64 to bytes and reads them with Encoding.Default, the counterpart of
        /// EncodeToBase64. Text round-trips only when both sides use the same default code page.
        /// </summary>
        public static string EncodeFromBase64(string b64)
        {
            byte[] buff = Convert.FromBase64String(b64);
            string output = System.Text.Encoding.Default.GetString(buff);
            return output;
        }

        public static string EncodeToBase64(string orig)
        {
            // Null or empty input returns "", so GetConfigB64String later sees an empty value and
            // returns "" without decoding.
            string ret = "";
            if (orig != null)
                if (orig.Length > 0)
                    ret = Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(orig));
            return ret;
        }
    }
}
