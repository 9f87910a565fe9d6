using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace ValleVan.Tools
{
	/// <summary>
	/// Handles INI-Files of standard INI-Format
	/// </summary>
	public class IniFile
	{
		private string filename;
		private DateTime fileLastWrittenTo;
		private long fileLastLength;
		private List<IniSection> sections;
		
		/// <summary>
		/// Path to the INI-File
		/// </summary>
		public string Filename
		{
			get { return filename; }
			set { filename = value; }
		}

		/// <summary>
		/// list of all sections in the file
		/// </summary>
		public List<IniSection> Sections
		{
			get { return sections; }
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="filename">path to the INI-File</param>
		public IniFile(string filename)
		{
			this.filename = filename;
			sections = new List<IniSection>();
		}

		/// <summary>
		/// Opens the ini file for reading, retrying until the timeout is reached
		/// </summary>
		/// <param name="filename">path to the file</param>
		/// <param name="timeout">timeout for trying to read</param>
		/// <returns>a instance of <see cref="StreamReader"/> for reading the file</returns>
		protected StreamReader OpenReader(string filename, double timeout)
		{
			StreamReader sr = null;
			DateTime timeOutDT = DateTime.Now;
			while ((DateTime.Now - timeOutDT).TotalMilliseconds < timeout)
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

		/// <summary>
		/// creates a streamwriter for writing in the INI-File
		/// </summary>
		/// <param name="filename">path of the file</param>
		/// <param name="append">true, if the writer should append to the file, false otherwise</param>
		/// <param name="timeout">timeout for trying to write</param>
		/// <returns>returns an instance of <see cref="StreamWriter"/> for writing the file</returns>
		protected StreamWriter OpenWriter(string filename, bool append, double timeout)
		{
			StreamWriter sw = null;
			DateTime timeOutDT = DateTime.Now;
			while ((DateTime.Now - timeOutDT).TotalMilliseconds < timeout)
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
		/// Checks whether there are unread changes in the INI-File
		/// </summary>
		/// <returns>true if there are changes, false if not</returns>
		public bool CheckRead()
		{
			bool changes = false;
			if (!changes)
			{
				FileInfo fi = new FileInfo(filename);
				if (fi.LastWriteTime > fileLastWrittenTo)
					changes = true;
				if (fi.Exists)
					if (fi.Length != fileLastLength)
						changes = true;
			}
			
			if (changes)
			{
				changes = Read();
			}
			
			return changes;
		}

		/// <summary>
		/// Reads a INI-File
		/// </summary>
		/// <returns>true if successful, false if not</returns>
		public bool Read()
		{
			bool ret = false;
			sections = new List<IniSection>();
			try
			{
				StreamReader reader = OpenReader(Filename, 1000);
				if (reader != null)
				{
					while (!reader.EndOfStream)
					{
						ret = true;
						string line = reader.ReadLine();
						
						//try to ignore empty lines
						if (line.Length > 0)
						{
							//sections must begin with "[" and end with "]"
							if (line.StartsWith("[") && line.Contains("]"))
							{
								//add new section
								sections.Add(new IniSection(line));
							}
							else
							{
								//do not treat comments in the INI-File (line starts with "/" or "*")
								if(!line.StartsWith("/")&&!line.StartsWith("*")) {
									//just add a new Entry to the last section
									if (sections.Count > 0) {
										sections[sections.Count-1].AddEntry(new IniEntry(line));
									}
								}
							}
						}
					}
					
					//close the reader
					reader.Close();
					
					//get the last write time of the file for checking for changes
					FileInfo fi = new FileInfo(Filename);
					fileLastWrittenTo = fi.LastWriteTime;
					fileLastLength = fi.Length;
					
				}
			}
			catch (Exception) {
			}
			return ret;
		}

		/// <summary>
		/// Adds a new section
		/// </summary>
		/// <param name="sectionName">name of the new section</param>
		public void AddSection(string sectionName)
		{
			//create new section and add it
			IniSection section = new IniSection(sectionName);
			sections.Add(section);
		}

		/// <summary>
		/// Adds a new section, if it does not exist already
		/// </summary>
		/// <param name="section">an <see cref="IniSection"/> to add</param>
		public void AddSection(IniSection section)
		{
			bool found = false;
			for (int i = 0; i < sections.Count; i++)
			{
				//search for section with same sectionname
				if (sections[i].SectionName.ToUpper() == section.SectionName.ToUpper())
				{
					found = true;
					break;
				}
			}
			if (!found)
				sections.Add(section);
		}

		/// <summary>
		/// Gets a string entry
		/// </summary>
		/// <param name="section">the section to search for the entry</param>
		/// <param name="entry">the entry to be read</param>
		/// <param name="defaultValue">a default value to use if the entry could not be found</param>
		/// <returns>the value of the entry or the Default Value</returns>
		public string GetString(string section, string entry, string defaultValue)
		{
			string ret = defaultValue;
			
			CheckRead();

			foreach (IniSection sec in Sections)
			{
				//search for sections with same sectionname
				if (sec.SectionName.ToUpper() == section.ToUpper())
				{
					IniEntry ent = sec.GetEntry(entry);
					if (ent != null)
						ret = ent.EntryValue;
					break;
				}
			}
			return ret;
		}

		/// <summary>
		/// sets a string entry
		/// </summary>
		/// <param name="section">the name of the section to which the entry belongs</param>
		/// <param name="entry">the name of the entry</param>
		/// <param name="entryValue">the new value of the entry</param>
		/// <returns>true, if setting was sucessful, false if not</returns>
		public bool SetString(string section, string entry, string entryValue)
		{
			StreamReader sr = OpenReader(Filename, 1000);
			bool ret = false;

			StringBuilder sb = new StringBuilder();
			bool sectionFound = false;
			bool entryFound = false;

			if (sr != null)
			{
				while (!sr.EndOfStream)
				{
					string line = sr.ReadLine();
					if (line.StartsWith("[") && line.Contains("]"))
					{
						//a new entry goes to the end of its section, before the next one
						if (sectionFound && !entryFound)
						{
							sb.AppendLine(entry + "=" + entryValue);
							entryFound = true;
						}
						IniSection tmp = new IniSection(line);
						sectionFound = tmp.SectionName.ToUpper() == section.ToUpper();

						sb.AppendLine(line);
					}
					else
					{
						//replace entry if it is in the correct section
						if (sectionFound && !entryFound)
						{
							IniEntry tmp = new IniEntry(line);
							if (tmp.EntryName.ToUpper() == entry.ToUpper())
							{
								sb.AppendLine(entry + "=" + entryValue);
								entryFound = true;
							}
							else
								sb.AppendLine(line);
						}
						else
							sb.AppendLine(line);
					}
				}
				sr.Close();
			}

			if (!entryFound)
			{
				if (!sectionFound)
					sb.AppendLine("[" + section + "]");
				sb.AppendLine(entry + "=" + entryValue);
			}

			StreamWriter sw = OpenWriter(Filename, false, 1000);
			if (sw != null)
			{
				sw.Write(sb.ToString());
				sw.Close();
				ret = true;
			}
			
			return ret;
		}

		/// <summary>
		/// Gets an integer entry from an INI-File
		/// </summary>
		/// <param name="section">the section to search for the entry</param>
		/// <param name="entry">the entry to be read</param>
		/// <param name="defaultValue">a default value to use if the entry could not be found</param>
		/// <returns>the value of the entry; the default value if the entry was not found</returns>
		public int GetInt(string section, string entry, int defaultValue)
		{
			string str = GetString(section, entry, defaultValue.ToString());
			int ret = 0;
			if (!int.TryParse(str, out ret))
				ret = defaultValue;
			return ret;
			
		}

		/// <summary>
		/// Sets an integer entry in an INI-File
		/// </summary>
		/// <param name="section">the name of the section to which the entry belongs</param>
		/// <param name="entry">the name of the entry</param>
		/// <param name="entryValue">the new value of the entry</param>
		/// <returns>true, if setting was sucessful, false if not</returns>
		public bool SetInt(string section, string entry, int entryValue)
		{
			return SetString(section, entry, entryValue.ToString());
		}
	}

	public class CachedIniFileWriter : IniFile
	{
		private bool loaded = false;

		public CachedIniFileWriter(string filename)
			: base(filename)
		{
		}

		public bool Write()
		{
			bool ret = false;
			try
			{
				StreamWriter writer = OpenWriter(Filename, false, 1000);
				if (writer != null)
				{
					StringBuilder sb = new StringBuilder();

					foreach (IniSection sec in Sections)
					{
						sb.AppendLine(sec.ToString());
						foreach (IniEntry ent in sec.Entries)
						{
							sb.AppendLine(ent.ToString());
						}
						sb.AppendLine();
					}

					writer.Write(sb.ToString());

					writer.Close();
					ret = true;
				}
			}
			catch (Exception)
			{
			}
			return ret;
		}

		/// <summary>
		/// sets a string entry
		/// </summary>
		/// <param name="section">the name of the section to which the entry belongs</param>
		/// <param name="entry">the name of the entry</param>
		/// <param name="entryValue">the new value of the entry</param>
		/// <returns>true, if setting was sucessful, false if not</returns>
		public bool SetString(string section, string entry, string entryValue)
		{
			bool entrySet = false;
			if (!loaded)
			{
				CheckRead();
				loaded = true;
			}

			foreach (IniSection sec in Sections)
			{
				if (sec.SectionName.ToUpper() == section.ToUpper())
				{
					foreach (IniEntry ent in sec.Entries)
					{
						if (ent.EntryName.ToUpper() == entry.ToUpper())
						{
							ent.EntryValue = entryValue;
							entrySet = true;
						}
					}
					if (!entrySet)
					{
						sec.AddEntry(new IniEntry(entry, entryValue));
						entrySet = true;
					}
				}
			}

			if (!entrySet)
			{
				IniSection sec = new IniSection(section);
				sec.AddEntry(new IniEntry(entry, entryValue));
				AddSection(sec);
			}
			   
			return true;
		}

		/// <summary>
		/// sets an integer entry
		/// </summary>
		/// <param name="section">the name of the section to which the entry belongs</param>
		/// <param name="entry">the name of the entry</param>
		/// <param name="entryValue">the new value of the entry</param>
		/// <returns>true, if setting was sucessful, false if not</returns>
		public bool SetInt(string section, string entry, int entryValue)
		{
			return SetString(section, entry, entryValue.ToString());
		}
	}

	/// <summary>
	/// Every section must start with "[" and end with "]", the case of the name is ignored
	/// </summary>
	public class IniSection
	{
		private string _sectionName;
		private List<IniEntry> entries;

		/// <summary>
		/// Name of the section, case is ignored
		/// </summary>
		public string SectionName
		{
			get { return _sectionName; }
		}

		/// <summary>
		/// <see cref="IniEntry"/>s connected with the section
		/// </summary>
		public List<IniEntry> Entries
		{
			get { return entries; }
		}

		/// <summary>
		/// Constructor for a Section
		/// </summary>
		/// <param name="sectionName">a name for the section</param>
		public IniSection(string sectionName)
		{
			//allow giving line as constructor
			if (sectionName.Contains("[")) {
				int end = sectionName.IndexOf(']');
				sectionName = sectionName.Substring(1, end - 1);
			}
			
			_sectionName = sectionName;
			entries = new List<IniEntry>();
		}

		/// <summary>
		/// Adds an Entry to the section
		/// </summary>
		/// <param name="entry">the <see cref="IniEntry"/> to add</param>
		public void AddEntry(IniEntry entry)
		{
			bool found = false;
			for (int i = 0; i < entries.Count; i++)
			{
				//search for entry with same entryname
				if (entries[i].EntryName.ToUpper() == entry.EntryName.ToUpper())
				{
					found = true;
					entries[i].EntryValue = entry.EntryValue;
					break;
				}
			}
			if (!found)
			{
				entries.Add(entry);
			}
		}

		/// <summary>
		/// Gets an <see cref="IniEntry"/> with a given name
		/// </summary>
		/// <param name="entryName">the name of the entry to search</param>
		/// <returns>an instance of <see cref="IniEntry"/>, null if not found</returns>
		public IniEntry GetEntry(string entryName)
		{
			IniEntry ret = null;

			for (int i = 0; i < entries.Count; i++)
			{
				//search for entry with same entryname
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

	/// <summary>
	/// An entry of a section, written as name=value
	/// </summary>
	public class IniEntry
	{
		private string _entryName;
		private string _entryValue;

		/// <summary>
		/// Name of the entry under a <see cref="IniSection"/>, case is ignored
		/// </summary>
		public string EntryName
		{
			get { return _entryName; }
		}
		
		/// <summary>
		/// the value in the entry (get/set)
		/// </summary>
		public string EntryValue
		{
			get
			{
				return _entryValue;
			}
			set
			{
				_entryValue = value;
			}
		}

		/// <summary>
		/// Constructor for an IniEntry
		/// </summary>
		/// <param name="entryName">name of the new entry</param>
		/// <param name="entryValue">some value for the entry</param>
		public IniEntry(string entryName, string entryValue)
		{
			_entryName = entryName;
			_entryValue = entryValue;
		}

		/// <summary>
		/// Constructor for an IniEntry
		/// </summary>
		/// <param name="lineFromIni">a line of the INI-File in the form name=value</param>
		public IniEntry(string lineFromIni)
		{
			int pos = lineFromIni.IndexOf('=');
			string val = "";
			string name = "";
			if (pos > 0)
			{
				name = lineFromIni.Substring(0, pos);
				val = lineFromIni.Substring(pos + 1);
			}
			else
				name = lineFromIni;
			
			_entryName = name;
			_entryValue = val;
		}

		public override string ToString()
		{
			return EntryName + "=" + EntryValue;
		}
	}
}
