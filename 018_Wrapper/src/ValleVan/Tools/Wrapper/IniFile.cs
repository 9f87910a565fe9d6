/*
 * Wraps one ValleVan.Tools.IniFile behind a COM-visible class in the same way as the
 * CachedIniFileWriter wrapper, but with no opening constructor and no Write. Until Open has run,
 * getters return the caller's default and setters return false.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace ValleVan.Tools.Wrapper
{
    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public class IniFile
    {
        /// <summary>
        /// Null until Open completes; each accessor checks it first.
        /// </summary>
        private ValleVan.Tools.IniFile file = null;

        public IniFile()
        {
        }

        public bool Open(string filename)
        {
            file = new ValleVan.Tools.IniFile(filename);

            // A completed `new` is never null, so this is true unless the inner constructor threw,
            // in which case the exception reaches the caller.
            return (file!=null);
        }

        public int GetInt(string section, string entry, int defaultValue)
        {
            if (file == null)
                return defaultValue;

            return file.GetInt(section, entry, defaultValue);
        }

        public string GetString(string section, string entry, string defaultValue)
        {
            if (file == null)
                return defaultValue;

            string value = file.GetString(section, entry, defaultValue);
            return value;
        }

        public bool SetInt(string section, string entry, int entryValue)
        {
            if (file == null)
                return false;

            return file.SetInt(section, entry, entryValue);
        }

        public bool SetString(string section, string entry, string entryValue)
        {
            if (file == null)
                return false;

            return file.SetString(section, entry, entryValue);
        }
    }
}
