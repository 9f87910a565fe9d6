/*
 * Keeps one shared, static file-search cursor that has a first/next interface. FFirst reads the
 * directory that sSearch names, keeps the matching files and, when asked, the matching
 * directories. FNext moves forward to the next entry that passes the attribute filter. FName,
 * FSize, FDate, FTime and FAttrib report on the current entry. All callers share this state, so
 * each FFirst call throws away any earlier search.
 */
using System;
using System.IO;
using System.Collections;
using System.Runtime.InteropServices;
using Vulcan;

#pragma warning disable

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal class FileFinder
{
	/// <summary>
	/// Matched entries of the current search, with files listed before directories; null once the
	/// search is used up.
	/// </summary>
	internal static FileSystemInfo[] aFiles;
	/// <summary>
	/// One-based index of the current entry in aFiles. Zero means there is no current entry, and
	/// the query methods then return empty or zero values.
	/// </summary>
	internal static int curFile;
	internal static FileAttributes attribs;



	/// <summary>
	/// Counts matches by calling FFirst and then FNext until it fails. It calls FFirst again at the
	/// end, so the shared cursor is back on the first match when this returns.
	/// </summary>
	public static uint FFCount(string sFile, uint wAttr)
	{
		uint count = 0;

		if (VulcanRTFuncs.Functions.FFirst(sFile, wAttr))
		{
			count++;

			while (VulcanRTFuncs.Functions.FNext())
			{
				count++;
			}
			VulcanRTFuncs.Functions.FFirst(sFile, wAttr);
		}
		return count;
	}



	public static bool FFirst(string sFile, uint wAttr)
	{
		string dirname = "";
		string filename = "";


		// A zero request means Normal, Archive and ReadOnly. Any other value except 8 also gets
		// Archive and ReadOnly, so 2 (Hidden) becomes 35.
		if (wAttr == 0)
		{
			wAttr = (uint)(FileAttributes.Normal | FileAttributes.Archive | FileAttributes.ReadOnly);
		}
		else if (wAttr != 8u)
		{
			wAttr |= (uint)(FileAttributes.Archive | FileAttributes.ReadOnly);
		}

		aFiles = null;

		curFile = 0;

		attribs = (FileAttributes)wAttr;

		try
		{
			dirname = Path.GetDirectoryName(sFile);
			if (string.IsNullOrEmpty(dirname))
			{
				dirname = Environment.CurrentDirectory;
			}

			filename = Path.GetFileName(sFile);

			DirectoryInfo dir = new DirectoryInfo(dirname);

			aFiles = dir.GetFiles(filename);


			// Directories are added only when the Directory bit (16) was requested. They go after
			// the files.
			if ((wAttr & (uint)FileAttributes.Directory) != 0)
			{
				DirectoryInfo[] dirs = dir.GetDirectories(filename);
				if (dirs.Length > 0)
				{
					ArrayList temp = new ArrayList();
					temp.AddRange(aFiles);
					temp.AddRange(dirs);

					aFiles = (FileSystemInfo[])temp.ToArray(typeof(FileSystemInfo));
				}
			}

			// The first entry is made current before it is checked. If it fails the filter, FNext
			// moves on.
			if (aFiles.Length > 0)
			{
				curFile = 1;
				if (!__CheckAttribs())
				{
					VulcanRTFuncs.Functions.FNext();
				}
			}

		}
		catch (PathTooLongException)
		{
			VulcanRTFuncs.Functions.FError(206u);
		}
		catch (DirectoryNotFoundException)
		{
			VulcanRTFuncs.Functions.FError(3u);
		}

		return curFile > 0;
	}



	private static bool __CheckAttribs()
	{
		bool found = false;

		// Dropping the bits above 0x7F also drops Normal (128), so a file with only Normal set
		// gives 0 and is always accepted.
		FileAttributes fileAttribs = aFiles[curFile - 1].Attributes & (FileAttributes)0x7F;	// mask out compressed and encrypted

		if (fileAttribs == (FileAttributes)0)
		{
			return true;
		}


		// An entry must share at least one requested bit, and any Directory, Hidden or System bit
		// it has must also be requested. For example, Archive|Hidden (34) passes a request of 35
		// but fails the default 161.
		if ((fileAttribs & attribs) != 0)
		{
			found = true;

			if ((fileAttribs & FileAttributes.Directory) != 0 && (attribs & FileAttributes.Directory) == 0)
			{
				return false;
			}
			else if ((fileAttribs & FileAttributes.Hidden) != 0 && (attribs & FileAttributes.Hidden) == 0)
			{
				return false;
			}
			else if ((fileAttribs & FileAttributes.System) != 0 && (attribs & FileAttributes.System) == 0)
			{
				return false;
			}
		}

		return found;
	}


	public static bool FNext()
	{
		if (aFiles == null)
		{
			curFile = 0;
			return false;
		}

		// Pre-increment moves past the current entry before testing. The loop leaves curFile one
		// past the end when nothing else passes.
		while (++curFile <= aFiles.Length)
		{
			if (__CheckAttribs())
			{
				break;
			}
		}


		// Once the search is used up it resets, so later FNext calls return false until FFirst
		// runs again.
		if (curFile > aFiles.Length)
		{
			aFiles = null;
			curFile = 0;
		}


		return curFile > 0;
	}



	public static string FTime()
	{
		string time = "";


		if (curFile > 0)
		{
			aFiles[curFile - 1].Refresh();		// need to refresh cached info
			time = VulcanRTFuncs.Functions._TimeString(AdjustFileDateTime(aFiles[curFile - 1].LastWriteTime));		// adjust for vo's offset from .net's file datetime
		}

		return time;
	}



	public static __VODate FDate()
	{
		__VODate date = default(__VODate);

		if (curFile > 0)
		{
			aFiles[curFile - 1].Refresh();		// need to refresh cached info
			date = (__VODate)AdjustFileDateTime(aFiles[curFile - 1].LastWriteTime);		// adjust for vo's offset from .net's file datetime
		}


		return date;
	}



	public static string FName()
	{
		string name;


		name = curFile == 0 ? "" : aFiles[curFile - 1].Name;


		return name;
	}



	/// <summary>
	/// Shifts the time by one hour when its daylight-saving state differs from now. A July 14:00
	/// write read in January gives 13:00.
	/// </summary>
	private static DateTime AdjustFileDateTime(DateTime dt)
	{
		bool cur;

		cur = DateTime.Now.IsDaylightSavingTime();

		if (dt.IsDaylightSavingTime())
		{
			if (!cur)
			{
				dt -= new TimeSpan(1, 0, 0);
			}
		}
		else if (cur)
		{
			dt += new TimeSpan(1, 0, 0);
		}

		return dt;
	}



	public static long FSize()
	{
		long size = 0;


		// The exact type test makes directories report size 0.
		if (curFile > 0 && aFiles[curFile - 1].GetType() == typeof(FileInfo))
		{
			aFiles[curFile - 1].Refresh();		// need to refresh cached info
			size = ((FileInfo)aFiles[curFile - 1]).Length;
		}


		return size;
	}



	public static uint FAttrib()
	{
		uint attr = 0;


		if (curFile > 0)
		{
			aFiles[curFile - 1].Refresh();		// need to refresh cached info
			attr = (uint)aFiles[curFile - 1].Attributes;
		}

		return attr;
	}


}
