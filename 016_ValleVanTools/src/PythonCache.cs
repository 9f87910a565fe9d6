/*
 * Keeps the loaded Python script files (.py, .pyx) by file name; a file is (re)loaded when it
 * is asked for for the first time or has changed on disk.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ValleVan.Tools
{
	public class PythonCache
	{
		private readonly Dictionary<string, PythonFile> files = new Dictionary<string, PythonFile>();

		/// <summary>
		/// loads all .py and .pyx files of a directory, returns the number of files loaded
		/// </summary>
		public int LoadFromDirectory(string directory)
		{
			int count = 0;
			foreach (string filename in Directory.GetFiles(directory))
			{
				string ext = Path.GetExtension(filename).ToLower();
				if ((ext == ".py" || ext == ".pyx") && GetFile(filename) != null)
					count++;
			}
			return count;
		}

		/// <summary>
		/// reloads the files changed on disk and drops the deleted ones
		/// </summary>
		public void Check()
		{
			foreach (PythonFile pyFile in files.Values.ToList())
			{
				if (!File.Exists(pyFile.Filename))
					files.Remove(pyFile.Filename.ToUpper());
				else
					GetFile(pyFile.Filename);
			}
		}

		public List<PythonFile> GetFiles()
		{
			return files.Values.ToList();
		}

		/// <summary>
		/// the file with its current content, null if it has no source
		/// </summary>
		public PythonFile GetFile(string filename)
		{
			string key = filename.ToUpper();
			PythonFile pyFile;
			if (files.TryGetValue(key, out pyFile) && pyFile.IsEqual(filename))
				return pyFile;

			files.Remove(key);
			pyFile = new PythonFile();
			if (!pyFile.LoadFromFile(filename))
				return null;
			files[key] = pyFile;
			return pyFile;
		}
	}
}
