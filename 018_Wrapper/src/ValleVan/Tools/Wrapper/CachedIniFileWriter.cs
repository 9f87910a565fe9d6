/*
 * Wraps one ValleVan.Tools.CachedIniFileWriter behind a COM-visible class, holding it in `file`
 * and forwarding reads, writes and Write to it. Until a file has been opened, every getter returns
 * the caller's default and every setter and Write returns false. The filename constructor opens at
 * once but only logs a failed open, so such an instance stays in that unopened state.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Runtime.InteropServices;

namespace ValleVan.Tools.Wrapper
{
    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public class CachedIniFileWriter
    {
        /// <summary>
        /// Null until Open completes without throwing; every other member checks it before
        /// forwarding.
        /// </summary>
        private ValleVan.Tools.CachedIniFileWriter file = null;

        public CachedIniFileWriter()
        {
        }

        public CachedIniFileWriter(string filename)
        {
            Debug.Write("ValleVan.Tools.Wrapper.CachedIniFileWriter init     file: "+filename);

            try
            {
                // Exceptions from Open are written to debug output and not rethrown, so
                // construction never fails; if the inner constructor threw, `file` stays null.
                Open(filename);
            }
            catch (Exception ex)
            {
                Debug.Write(ex.ToString());
            }

            Debug.Write("ValleVan.Tools.Wrapper.CachedIniFileWriter init finished");
        }

        public bool Open(string filename)
        {
                file = new ValleVan.Tools.CachedIniFileWriter(filename);

            // A completed `new` never yields null, so this returns true whenever no exception was
            // thrown; a failed open surfaces as an exception, not as false.
            return (file!=null);
        }
        
        /// <summary>
        /// writes current cached values to file
        /// </summary>
        public bool Write()
        {
            if (file == null)
                return false;

            return file.Write();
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
