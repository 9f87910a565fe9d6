/*
 * Reads and writes INI-style settings files. IniFile parses the file into IniSection objects that
 * hold IniEntry name/value pairs. GetString and GetInt re-read the file whenever its write time or
 * length has changed, so edits made while the program runs are picked up. IniFile.SetString
 * rewrites the file text line by line. CachedIniFileWriter instead loads the file once, changes
 * its in-memory sections, and writes them all back only when Write is called. Section and entry
 * names are compared without regard to case.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace ValleVan.Tools
{
    public class IniFile
    {
        protected string filename;
        public string Filename
        {
            get { return filename; }
            set { filename = value; }
        }


        /// <summary>
        /// The write time and length seen at the last successful Read; CheckRead compares against
        /// them to decide whether to parse again.
        /// </summary>
        protected DateTime fileLastWrittenTo;
        protected long fileLastLength;


        protected List<IniSection> sections;
        public List<IniSection> Sections
        {
            get { return sections; }
        }



        public IniFile(string filename)
        {
            this.filename = filename;

            sections = new List<IniSection>();
        }




        /// <summary>
        /// Keeps trying to open the file, with no pause between tries, until it succeeds or timeout
        /// milliseconds have passed. It returns null if no attempt succeeded.
        /// </summary>
        protected StreamReader OpenReader(string filename, double timeout)
        {
            StreamReader sr = null;

            DateTime dta = DateTime.Now;
            while ((DateTime.Now - dta).TotalMilliseconds < timeout)
            {
                try
                {
                    sr = new StreamReader(filename, Encoding.Default);
                }
                catch (Exception)
                {
                    sr = null;
                    continue;
                }

                break;
            }

            return sr;
        }


        protected StreamWriter OpenWriter(string filename, bool append, double timeout)
        {
            StreamWriter sw = null;

            DateTime dta = DateTime.Now;
            while ((DateTime.Now - dta).TotalMilliseconds < timeout)
            {
                try
                {
                    sw = new StreamWriter(filename, append, Encoding.Default);
                }
                catch (Exception)
                {
                    sw = null;
                    continue;
                }

                break;
            }

            return sw;
        }


        /// <summary>
        /// Re-reads the file when its last write time is newer than the stored one, or when it
        /// exists and its length differs. Before the first Read the stored time is
        /// DateTime.MinValue, so the first call always reads.
        /// </summary>
        public bool CheckRead()
        {
            bool ret = false;

            if (!ret)
            {
                FileInfo fi = new FileInfo(this.filename);
                if (fi.LastWriteTime > fileLastWrittenTo)
                    ret = true;
                if (fi.Exists)
                    if (fi.Length != fileLastLength)
                        ret = true;
            }


            if (ret)
            {
                ret = Read();
            }

            return ret;
        }


        /// <summary>
        /// Replaces all sections with a fresh parse of the file. It returns true only if at least
        /// one line was read, so an empty file, a file that could not be opened, or a file whose
        /// read failed on the first line gives false. Exceptions are swallowed.
        /// </summary>
        public bool Read()
        {
            bool ret = false;
            sections = new List<IniSection>();

            try
            {
                StreamReader sr = OpenReader(this.Filename, 1000.0);
                if (sr != null)
                {
                    string line;

                    while (!sr.EndOfStream)
                    {
                        ret = true;
                        line = sr.ReadLine();
                        if (line.Length > 0)
                        {
                            // A header is any line starting with "[" that contains "]". A repeated
                            // header adds a second section with the same name, and GetString only
                            // ever finds the first.
                            if (line.StartsWith("[") && line.Contains("]"))
                            {
                                sections.Add(new IniSection(line));
                            }
                            else
                            {
                                // Lines starting with "/" or "*" are skipped as comments. Entry
                                // lines that come before the first header are dropped.
                                if (!line.StartsWith("/") && !line.StartsWith("*"))
                                {
                                    if (sections.Count > 0)
                                    {
                                        sections[sections.Count - 1].AddEntry(new IniEntry(line));
                                    }
                                }
                            }
                        }
                    }

                    sr.Close();

                    // Stores the time and length only after a read that opened the file, so a
                    // failed open leaves CheckRead's old values in place.
                    FileInfo fi = new FileInfo(this.Filename);
                    fileLastWrittenTo = fi.LastWriteTime;
                    fileLastLength = fi.Length;
                }
            }
            catch (Exception)
            { }

            return ret;
        }


        /// <summary>
        /// Adds a section without checking for an existing one of the same name, unlike the
        /// overload below.
        /// </summary>
        public void AddSection(string sectionName)
        {
            IniSection isec = new IniSection(sectionName);
            sections.Add(isec);
        }


        public void AddSection(IniSection section)
        {
            bool exists = false;
            for (int i = 0; i < sections.Count; i++)
            {
                if (sections[i].SectionName.ToUpper() == section.SectionName.ToUpper())
                {
                    exists = true;
                    break;
                }
            }

            if (!exists)
                sections.Add(section);
        }


        /// <summary>
        /// Returns the value text of the first section whose name matches. If that section lacks
        /// the entry, it returns the default even when a later section of the same name has it.
        /// Names are compared exactly apart from case, so "Key = 1" is stored under the name "Key "
        /// and only the lookup "Key " finds it.
        /// </summary>
        public string GetString(string section, string entry, string defaultValue)
        {
            string ret = defaultValue;

            CheckRead();

            foreach (IniSection isec in Sections)
            {
                if (isec.SectionName.ToUpper() == section.ToUpper())
                {
                    IniEntry ien = isec.GetEntry(entry);
                    if (ien != null)
                        ret = ien.EntryValue;

                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Rewrites the whole file and replaces the first matching entry in the matching section.
        /// If that section ends without the entry, the new line goes just before the next header.
        /// If the section does not exist, a new header and the entry are appended at the end. The
        /// in-memory sections are not touched; the next GetString picks the change up through
        /// CheckRead.
        /// </summary>
        public bool SetString(string section, string entry, string entryValue)
        {
            StreamReader sr = OpenReader(this.Filename, 1000.0);
            bool ret = false;

            if (sr != null)
            {
                StringBuilder sb = new StringBuilder();

                bool isCurSection = false;
                bool written = false;

                string line;
                while (!sr.EndOfStream)
                {
                    line = sr.ReadLine();
                    if (line.StartsWith("[") && line.Contains("]"))
                    {
                        if (isCurSection && !written)
                        {
                            sb.AppendLine(entry + "=" + entryValue);
                            written = true;
                        }

                        IniSection isec = new IniSection(line);
                        isCurSection = isec.SectionName.ToUpper() == section.ToUpper();

                        sb.AppendLine(line);
                    }
                    else
                    {
                        if (isCurSection && !written)
                        {
                            IniEntry ien = new IniEntry(line);
                            if (ien.EntryName.ToUpper() == entry.ToUpper())
                            {
                                sb.AppendLine(entry + "=" + entryValue);
                                written = true;
                            }
                            else
                                sb.AppendLine(line);
                        }
                        else
                            sb.AppendLine(line);
                    }
                }

                if (!written)
                {
                    // Reaching the end while still inside the target section means that section
                    // was last and lacked the entry, so only the entry line is appended, with no
                    // second header.
                    if (!isCurSection)
                        sb.AppendLine("[" + section + "]");

                    sb.AppendLine(entry + "=" + entryValue);
                }




                sr.Close();

                // The reader is closed before the writer opens, because both use the same file. If
                // the writer cannot be opened within the timeout, nothing is written and false is
                // returned.
                StreamWriter sw = OpenWriter(Filename, false, 1000.0);
                if (sw != null)
                {
                    sw.Write(sb.ToString());
                    sw.Close();
                    ret = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// Falls back to the default when the text is not a whole number. For example,
        /// "Num_Artikel=1" gives 1, while "Num_Artikel=yes" or a missing entry gives the default.
        /// </summary>
        public int GetInt(string section, string entry, int defaultValue)
        {
            string retVal = GetString(section, entry, defaultValue.ToString());
            int ret = 0;

            if (!int.TryParse(retVal, out ret))
                ret = defaultValue;

            return ret;
        }

        public bool SetInt(string section, string entry, int entryValue)
        {
            return SetString(section, entry, entryValue.ToString());
        }
    }


    /// <summary>
    /// Collects changes in memory and writes them in one go. Write keeps only what Read parsed, so
    /// comment lines and lines before the first header are not written back.
    /// </summary>
    public class CachedIniFileWriter : IniFile
    {
        private bool loaded = false;

        public CachedIniFileWriter(string filename) : base(filename)
        {
        }

        /// <summary>
        /// Writes every section header, its entries as name=value, and a blank line after each
        /// section, replacing the whole file.
        /// </summary>
        public  bool Write()
        {
            bool ret = false;

            StreamWriter sw = OpenWriter(Filename, false, 1000.0);
            if (sw != null)
            {
                StringBuilder sb = new StringBuilder();

                foreach(IniSection isec in Sections)
                {
                    sb.AppendLine(isec.ToString());
                    foreach (IniEntry ientr in isec.Entries)
                    {
                        sb.AppendLine(ientr.ToString());
                    }
                    sb.AppendLine();
                }

                sw.Write(sb.ToString());
                sw.Close();
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// This method hides IniFile.SetString rather than overriding it, so a call through an
        /// IniFile reference runs the direct file rewrite instead. The file is read once, on the
        /// first call, and later calls work only on the in-memory sections.
        /// </summary>
        public bool SetString(string section, string entry, string entryValue)
        {
            bool found = false;

            if (!loaded)
            {
                CheckRead();
                loaded = true;
            }

            foreach (IniSection isec in Sections)
            {
                if (isec.SectionName.ToUpper() == section.ToUpper())
                {
                    foreach (IniEntry ientr in isec.Entries)
                    {
                        if (ientr.EntryName.ToUpper() == entry.ToUpper())
                        {
                            ientr.EntryValue = entryValue;
                            found = true;
                        }
                    }

                    if (!found)
                    {
                        isec.AddEntry(new IniEntry(entry, entryValue));
                        found = true;
                    }
                }
            }



            // No section of that name was found, so a new section holding just this entry is added
            // at the end.
            if (!found)
            {
                IniSection isec = new IniSection(section);
                isec.AddEntry(new IniEntry(entry, entryValue));
                AddSection(isec);
            }

            return true;
        }

        public bool SetInt(string section, string entry, int entryValue)
        {
            return SetString(section, entry, entryValue.ToString());
        }
    }




    public class IniSection
    {
        protected string _sectionName;
        public string SectionName
        {
            get { return _sectionName; }
        }


        protected List<IniEntry> entries;
        public List<IniEntry> Entries
        {
            get { return entries; }
        }

        /// <summary>
        /// Accepts either a bare name or a header line. For a header line it takes the text between
        /// the first character and the first "]", so "[DRT]" gives "DRT".
        /// </summary>
        public IniSection(string sectionName)
        {
            if (sectionName.Contains("["))
            {
                int pos = sectionName.IndexOf(']');
                sectionName = sectionName.Substring(1, pos - 1);
            }

            _sectionName = sectionName;
            entries = new List<IniEntry>();
        }

        /// <summary>
        /// A name that already exists, compared without case, only gets its value replaced and
        /// keeps its place. When a file repeats a key within a section, the last value therefore
        /// wins.
        /// </summary>
        public void AddEntry(IniEntry entry)
        {
            bool binEntryName = false;
            for (int i = 0; i < entries.Count; i++)
            {
                if (entries[i].EntryName.ToUpper() == entry.EntryName.ToUpper())
                {
                    binEntryName = true;
                    entries[i].EntryValue  = entry.EntryValue;
                    break;
                }
            }

            if (!binEntryName)
            {
                entries.Add(entry);
            }
        }

        public IniEntry GetEntry(string entryName)
        {
            IniEntry ret = null;
            for (int i = 0; i < entries.Count; i++)
            {
                if (entries[i].EntryName.ToUpper() == entryName.ToUpper())
                {
                    ret = entries[i];
                    break;
                }
            }

            return ret;
        }


        public override string ToString()
        {
            return "[" + SectionName + "]";
        }

    }



    public class IniEntry
    {
        protected string _entryName;
        public string EntryName
        {
            get { return _entryName; }
        }

        protected string _entryValue;
        public string EntryValue
        {
            get { return _entryValue; }
            set { _entryValue = value; }
        }

        public IniEntry(string entryName, string entryValue)
        {
            _entryName = entryName;
            _entryValue = entryValue;
        }

        /// <summary>
        /// Splits at the first "=", so "a=b=c" gives name "a" and value "b=c". A line with no "=",
        /// or with "=" as its first character, becomes a name with an empty value. Neither part is
        /// trimmed.
        /// </summary>
        public IniEntry(string lineFromIni)
        {
            int eqPos = lineFromIni.IndexOf('=');
            string value = "";
            string name = "";
            if (eqPos > 0)
            {
                name = lineFromIni.Substring(0, eqPos);
                value = lineFromIni.Substring(eqPos + 1);
            }
            else
                name = lineFromIni;
            _entryName = name;
            _entryValue = value;
        }

        public override string ToString()
        {
            return EntryName + "=" + EntryValue;
        }
    }
}
