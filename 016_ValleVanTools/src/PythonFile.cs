/*
 * Loads and saves script files made of header comment lines followed by a source block between
 * BEGIN SOURCE and END SOURCE marker lines. When the filename ends in pyx, that block is decrypted
 * on load or encrypted on save with StringCipher. LoadFromFile rebuilds Content from the header
 * plus the decoded block, then reads the name, author, date, fixed daily run times and a repeat
 * interval from the header lines. SaveToFile takes the full decoded content and writes it back, so
 * the two calls form a round trip through the same key in fd. IsEqual compares a path and its last
 * write time with what the last load recorded.
 */
namespace ValleVan.Tools
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using System.Linq;

	public class PythonFile
	{

		/// <summary>
		/// The constructor extends fd, which then serves as the passphrase for both Decrypt and
		/// Encrypt.
		/// </summary>
		private String fd = "PLACEHOLDER_";
		public PythonFile()
		{
			fd += "KEY_";
			// MinValue stays only when a load finds EXECUTEONSTART set to true; any other
			// completed load sets it to the current time.
			LastExecution = DateTime.MinValue;
			fd += "PART";
		}

		public string Filename { get; protected set; }
		public DateTime FileTime { get; protected set; }

		public string Name { get; set; }
		public string Author { get; set; }
		public string Date { get; set; }
		public List<DateTime> ExecuteTimes { get; set; }
		public TimeSpan ExecuteInterval { get; set; }

		public String Content { get { return content; } }
		private string content = "";

		public string Source { get; set; }

		public DateTime LastExecution { get; set; }

		/// <summary>
		/// loads a python source from disk. Sources of pyx files are encrypted on disk and decrypted during load.
		/// </summary>
		public bool LoadFromFile(string filename)
		{
			bool backfalse = false;
			try
			{

				Filename = filename;
				FileInfo info = new FileInfo(filename);
				FileTime = info.LastWriteTime;
				ExecuteTimes = new List<DateTime>();
				ExecuteInterval = new TimeSpan();

				var f = File.ReadAllText(filename);
				// If the begin marker is missing, the Substring below throws and the inner catch
				// swallows it. Content then stays the raw file text and Source stays empty, so the
				// method returns false.
				content = f;

				this.Source = "";
				try
				{
					content = f.Substring(0, f.IndexOf("#=====BEGIN SOURCE=====#"));
					content += "\r\n#=====BEGIN SOURCE=====#\r\n";
					Source += DecodeSource(f, filename.ToLower().EndsWith("pyx"));
					content += Source;
					content += "\r\n#=====END SOURCE=====#";

					// Splitting on CR and LF separately leaves empty entries between them, and
					// these match no prefix.
					var split = Content.Split(new char[] { '\n', '\r' });

					var isExclusive = false;
					foreach (var s in split)
					{
						if (s.ToUpper().StartsWith("#NAME:")) Name = s.Substring(6);
						if (s.ToUpper().StartsWith("#AUTHOR:")) Author = s.Substring(8);
						if (s.ToUpper().StartsWith("#DATE:")) Date = s.Substring(6);
						if (s.ToUpper().StartsWith("#EXECUTEONSTART:")) isExclusive = s.Substring(16).ToLower() == "true";

						if (s.ToUpper().StartsWith("#EXECUTETIMES:"))
						{
							String l = s.Substring(14);
							var t = l.Split(new char[] { ';' });
							foreach (var m in t)
							{
								// Each trimmed entry is read by position as HH?MM, so "08:30"
								// becomes 8:30 on 1/1/1. Entries shorter than five characters are
								// skipped, and an hour over 23 throws into the inner catch, which
								// ends header parsing.
								if (m.Trim().Length < 5) continue;
								var t1 = m.Trim().Substring(0, 2);
								var t2 = m.Trim().Substring(3, 2);
								int n1 = 0, n2 = 0;
								if (int.TryParse(t1, out n1) && int.TryParse(t2, out n2)) ExecuteTimes.Add(new DateTime(1, 1, 1, n1, n2, 0));

							}
						}
						if (s.ToUpper().StartsWith("#EXECUTEINTERVAL:"))
						{
							String l = s.Substring(17).Trim();
							int hh = 0, mm = 0, ss = 0;

							if (l.ToUpper().EndsWith("H")) int.TryParse(l.Substring(0, l.Length - 1), out hh);
							if (l.ToUpper().EndsWith("M")) int.TryParse(l.Substring(0, l.Length - 1), out mm);
							if (l.ToUpper().EndsWith("S")) int.TryParse(l.Substring(0, l.Length - 1), out ss);
							// Only one unit is read, chosen by the last letter: "15M" gives mm=15
							// and a 15 minute span. The span is kept only if some part is
							// positive.
							if (!(hh <= 0 && mm <= 0) || ss > 0) ExecuteInterval = new TimeSpan(hh, mm, ss);
						}
					}
					if (!isExclusive) LastExecution = DateTime.Now;
				}
				catch (Exception)
				{
				}

				// Success means a non-empty decoded source, not merely a readable file.
				backfalse = this.Source.Length > 0;
				Debug.Write("[" + filename + "] loaded  fixedtimes: " + this.ExecuteTimes.Count);
			}
			catch (Exception e)
			{
				Debug.Write(filename + "\n" + e.ToString());
			}

			return backfalse;
		}

		public string DecodeSource(string original, bool isEncoded)
		{

			int start = original.IndexOf("#=====BEGIN SOURCE=====#");
			int stop = original.IndexOf("#=====END SOURCE=====#");

			// 24 is the length of the begin marker, so the slice starts right after it. The CR/LF
			// trim then removes the line breaks that SaveToFile writes around the block.
			if (start >= 0) start += 24;
			string s = original.Substring(start, stop - start);
			s = RemoveCrLf(s);
			if (isEncoded) return StringCipher.Decrypt(s, fd);
			else return s;
		}

		private String RemoveCrLf(String t)
		{
			t = t.TrimStart(new char[] { '\r', '\n' });
			t = t.TrimEnd(new char[] { '\r', '\n' });
			return t;
		}

		/// <summary>
		/// saves the source to disk and encrypts the python source of pyx files on disk
		/// </summary>
		public bool SaveToFile(string filename, String decodedCompleteContent)
		{
			bool backs = false;
			try
			{
				String content = decodedCompleteContent;
				if (filename.ToLower().EndsWith("pyx"))
				{
					// The header before the marker is kept as plain text, and only the block
					// between the markers is encrypted.
					content = decodedCompleteContent.Substring(0, decodedCompleteContent.IndexOf("#=====BEGIN SOURCE=====#"));
					content = RemoveCrLf(content);
					content += "\r\n#=====BEGIN SOURCE=====#\r\n";
					content += EncodeSource(decodedCompleteContent);
					content += "\r\n#=====END SOURCE=====#";
				}
				File.WriteAllText(filename, content);
				backs = true;
			}
			catch (Exception e)
			{
				Debug.Write(filename + "\r\n" + e.ToString());
			}
			return backs;
		}

		public string EncodeSource(string original)
		{
			int start = original.IndexOf("#=====BEGIN SOURCE=====#");
			int stop = original.IndexOf("#=====END SOURCE=====#");
			if (start >= 0) start += 24;
			string s = original.Substring(start, stop - start);
			s = RemoveCrLf(s);
			return StringCipher.Encrypt(s, fd);
		}

		public bool IsEqual(string filename)
		{
			// Paths are compared case-insensitively. A changed last write time also counts as not
			// equal, even when the path matches.
			if (Filename.ToUpper() != filename.ToUpper()) return false;

			FileInfo info = new FileInfo(filename);
			if (FileTime != info.LastWriteTime) return false;

			return true;
		}

	}
}
