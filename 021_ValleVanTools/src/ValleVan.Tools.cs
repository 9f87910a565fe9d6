using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

namespace ValleVan.Tools
{
    /// <summary>
    /// UNTESTED! IniEntry objects are used by IniSection.
    /// </summary>
    public class IniEntry
    {
        // Fields
        private string _entryName;
        private string _entryValue;

        // Properties
        public string EntryName
        {
            get { return _entryName; }
        }

        public string EntryValue
        {
            get { return _entryValue; }
            set { _entryValue = value; }
        }

        // Constructors
        public IniEntry(string entryName, string entryValue)
        {
            _entryName = entryName;
            _entryValue = entryValue;
        }

        public IniEntry(string lineFromIni)
        {
            int indexOfGleich = lineFromIni.IndexOf('=');
            string value = "";
            string name = "";

            if (indexOfGleich > 0)
            {
                name = lineFromIni.Substring(0, indexOfGleich);
                value = lineFromIni.Substring(indexOfGleich + 1);
            }
            else
                name = lineFromIni;
            _entryName = name;
            _entryValue = value;
        }

        public override string ToString()
        {
            return "" + EntryName + "=" + EntryValue;
        }

    }

    /// <summary>
    /// UNTESTED! An solveto consists of IniSection objects. Each IniSection object belongs to an IniFile. 
    /// IniSection objects store IniEntry objects.
    /// </summary>
    public class IniSection
    {
        // Fields
        private string _sectionName;
        private List<IniEntry> entries;

        // Properties
        public string SectionName { get { return _sectionName; } }
        public List<IniEntry> Entries { get { return entries; } }

        // Constructors
        public IniSection(string sectionName)
        {
            if (sectionName.Contains("["))
            {
                int i = sectionName.IndexOf(']');
                sectionName = sectionName.Substring(1, i - 1);
            }
            _sectionName = sectionName;
            entries = new List<IniEntry>();
        }

        // Methods
        public void AddEntry(IniEntry entry)
        {
            bool found = false;

            for (int i = 0; i < entries.Count; i++)
                if (entries[i].EntryName.ToUpper() == entry.EntryName.ToUpper())
                {
                    found = true;
                    entries[i].EntryValue = entry.EntryValue;
                    break;
                }

            if (!found)
                entries.Add(entry);
        }

        public IniEntry GetEntry(string entryName)
        {
            IniEntry entryToReturn = null;

            for (int i = 0; i < entries.Count; i++)
                if (entries[i].EntryName.ToUpper() == entryName.ToUpper())
                {
                    entryToReturn = entries[i];
                    break;
                }
            
            return entryToReturn;
        }

        public override string ToString()
        {
            return "[" + SectionName + "]";
        }
    }

    /// <summary>
    /// UNTESTED! An solveto consists of IniSection objects. IniSection objects store IniEntry objects.
    /// </summary>
    public class IniFile
    {
        // Fields
        private string filename = "";
        private DateTime fileLastWrittenTo;
        private long fileLastLength;
        private List<IniSection> sections;

        // Properties
        public string Filename { get { return filename; } set { filename = value; } }
        public List<IniSection> Sections { get { return sections; } }

        // Constructors
        public IniFile(string filename)
        {
            this.filename = filename;
            sections = new List<IniSection>();
        }

        // Methods
        // Opens a file for reading. If the file is already open, wait for up to timeout milliseconds
        protected StreamReader OpenReader(string filename, double timeout)
        {
            StreamReader reader = null;
            DateTime startTime = DateTime.Now;

            while ( // While not timed out ...
                (DateTime.Now - startTime).TotalMilliseconds < timeout)
            {
                try { reader = new StreamReader(filename, Encoding.Default); }
                catch (Exception) { reader = null; continue; } // if open fails, retry
                break; // if open succeeds, break out of loop and return
            }
            return reader;
        }

        // Opens a file for writing. If the file is already open, wait for up to timeout milliseconds
        protected StreamWriter OpenWriter(string filename, bool append, double timeout)
        {
            StreamWriter writer = null;
            DateTime startTime = DateTime.Now;

            while ( // While not timed out ...
                (DateTime.Now - startTime).TotalMilliseconds < timeout)
            {
                try { writer = new StreamWriter(filename, append, Encoding.Default); }
                catch (Exception) { writer = null; continue; } // if open fails, retry
                break; // if open succeeds, break out of loop and return
            }
            return writer;
        }

        // Checks if the solveto has changed on hdd since it was last read from, and if it has, it reads it.
        public bool CheckRead()
        {
            bool result = false;
            FileInfo fi = new FileInfo(filename);
            if (fi.LastWriteTime > fileLastWrittenTo)
                result = true;

            if (fi.Exists && fi.Length != fileLastLength)
                result = true;

            if (result)
                result = Read();

            return result;
        }

        // Reads the solveto from hdd. Returns true if reading was succesful, false otherwise.
        public bool Read()
        {
            bool result = false;
            // Clear
            sections = new List<IniSection>();
            try
            {
                StreamReader reader = OpenReader(Filename, 1000.0);
                if (reader != null)
                {
                    while (!reader.EndOfStream)
                    {
                        result = true;
                        string str = reader.ReadLine();
                        if (str.Length > 0)
                        {
                            if (str.StartsWith("[") && str.Contains("]"))
                            {
                                sections.Add(new IniSection(str));
                            }
                            else if (str.StartsWith("/") || str.StartsWith("*"))
                            {
                                // Kommentar: Tue nichts
                            }
                            else if (sections.Count > 0)
                            {
                                sections[sections.Count - 1].AddEntry(new IniEntry(str));
                            }
                        }
                    }
                    reader.Close();
                    FileInfo fi = new FileInfo(Filename);
                    fileLastWrittenTo = fi.LastWriteTime;
                    fileLastLength = fi.Length;
                }
            }
            catch (Exception) { } // ignore read errors

            return result;
        }

        // Adds a new section to the solveto.
        public void AddSection(string sectionName)
        {
            IniSection newSection = new IniSection(sectionName);
            sections.Add(newSection);
        }

        // Adds an existing IniSection object to the IniFile.
        public void AddSection(IniSection section)
        {
            bool found = false;
            for (int i = 0; i < sections.Count; i++)
                if (sections[i].SectionName.ToUpper() == section.SectionName.ToUpper())
                {
                    found = true;
                    break;
                }
            if (!found)
                sections.Add(section);
        }

        /// <summary>
        /// Returns the value of a given entry (at section/entry).
        /// </summary>
        /// <param name="section">The section in which the entry resides</param>
        /// <param name="entry">The entry, whose value shall be returned</param>
        /// <param name="defaultValue">The default value (in case entry or section could not be found)</param>
        public string GetString(string section, string entry, string defaultValue)
        {
            string result = defaultValue;

            CheckRead();

            foreach (IniSection sec in Sections)
                if (sec.SectionName.ToUpper() == section.ToUpper())
                {
                    IniEntry entr = sec.GetEntry(entry);
                    if (entr != null) result = entr.EntryValue;
                    break;
                }
            return result;
        }

        // Writes the value of a given entry (at section/entry).
        public bool SetString(string section, string entry, string entryValue)
        {
            // Open solveto
            StreamReader reader = OpenReader(Filename, 1000.0);
            bool result = false;

            if (reader != null || !File.Exists(Filename))
            {
                // Erstelle ein string-array mit der inhalt der ini-datei
                StringBuilder builder = new StringBuilder();
                bool inSection = false; // Are we within a section that we want to modify?
                bool valueSet = false;

                // Copy all lines from ini into string array, occasionally replacing
                // a value or appending a new value
                while (reader != null && !reader.EndOfStream)
                {
                    string line = reader.ReadLine();
                    if (line.StartsWith("[") && line.Contains("]"))
                    {
                        if (inSection && !valueSet)
                        {
                            builder.AppendLine(entry + "=" + entryValue);
                            valueSet = true;
                        }
                        IniSection ini_section = new IniSection(line);
                        inSection = ini_section.SectionName.ToUpper() == section.ToUpper();
                        // Copy this line into the string array
                        builder.AppendLine(line);
                    }
                    else if (inSection && !valueSet)
                    {
                        IniEntry ini_entry = new IniEntry(line);
                        if (ini_entry.EntryName.ToUpper() == entry.ToUpper())
                        {
                            // Modify the value
                            builder.AppendLine(entry + "=" + entryValue);
                            valueSet = true;
                        }
                        else
                            builder.AppendLine(line);
                    }
                    else
                        builder.AppendLine(line);
                }

                // We did not find the value while going through the ini array
                if (!valueSet)
                {
                    if (!inSection) builder.AppendLine("[" + section + "]");
                    builder.AppendLine(entry + "=" + entryValue);
                }

                // Write the string array to the solveto
                if (reader != null) reader.Close();
                StreamWriter writer = OpenWriter(Filename, false, 1000.0);
                if (writer != null)
                {
                    writer.Write(builder.ToString());
                    writer.Close();
                    result = true;
                }
            }
            
            return result;
        }

        public int GetInt(string section, string entry, int defaultValue)
        {
            string val = GetString(section, entry, defaultValue.ToString());
            int ret = 0;
            if (!int.TryParse(val, out ret)) ret = defaultValue;
            
            return ret;
        }

        public bool SetInt(string section, string entry, int entryValue)
        {
            bool ret = SetString(section, entry, entryValue.ToString());
            return ret;
        }
        
    }

    /// <summary>
    /// CachedIniFileWriter extends the class IniFile with the Write() method.
    /// SetString() is reimplemented, so that it's calls cache their values and do not immediately modify the hdd's
    /// solveto. Instead, a call to Write() causes the class to write all the data that was gathered.
    /// 
    /// This is much less error prone if you are in a hurry, as you only need to do file io once.
    /// </summary>
    public class CachedIniFileWriter : IniFile
    {
        private bool loaded = false;

        public CachedIniFileWriter(string filename) : base(filename)
        {
        }

        public bool Write()
        {
            // Open solveto
            StreamWriter writer = OpenWriter(Filename, false, 1000.0);
            bool result = false;

            if (writer != null)
            {
                // Erstelle ein string-array mit der inhalt der ini-datei
                StringBuilder builder = new StringBuilder();

                foreach (IniSection section in Sections)
                {
                    builder.AppendLine(section.ToString());
                    foreach (IniEntry entry in section.Entries)
                        builder.AppendLine(entry.ToString());
                    builder.AppendLine();
                }

                // Write the string array to the solveto
                writer.Write(builder.ToString());
                writer.Close();
                result = true;
            }
            
            return result;
        }

        /// <summary>
        /// This override does NOT immediately write value to hdd, so you need to call Write, once you are done
        /// connecting all your values!
        /// </summary>
        public new bool SetString(string section, string entry, string entryValue)
        {
            bool found = false;

            if (!loaded)
            {
                CheckRead();
                loaded = true;
            }

            foreach (IniSection sect in Sections)
                if (sect.SectionName.ToUpper() == section.ToUpper())
                {
                    foreach (IniEntry entr in sect.Entries)
                    {
                        if (entr.EntryName.ToUpper() == entry.ToUpper())
                        {
                            entr.EntryValue = entryValue;
                            found = true;
                        }
                    }
                    if (!found)
                    {
                        sect.AddEntry(new IniEntry(entry, entryValue));
                        found = true;
                    }
                }

            if (!found)
            {
                IniSection newSect = new IniSection(section);
                newSect.AddEntry(new IniEntry(entry, entryValue));
                AddSection(newSect);
            }

            return true;
        }

        public new bool SetInt(string section, string entry, int entryValue)
        {
            return SetString(section, entry, entryValue.ToString());
        }

    }

}
