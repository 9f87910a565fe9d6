using System.IO;
using ValleVan.Tools;

namespace WD_MK17_06
{
	/// <summary>
	/// Writes entries into the ini files of an installed program: the file is named by its base
	/// name (without ".ini") inside the folder <see cref="Pfad"/>.
	/// </summary>
	public class ini
	{
		public string Pfad;

		public bool schreiben(string key, string value, string section, string file)
		{
			return new IniFile(Path.Combine(Pfad, file + ".ini")).SetString(section, key, value);
		}
	}
}
