using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace CalvaVex_Classmate_Function
{
	public sealed unsafe partial class Functions
	{
		/// <summary>The library's start-up call, made by the programs for each library they use.</summary>
		public static void __n9f7b49565799606c48825301()
		{
			CalvaVex_Classmate_Base.Functions.__InitAll();
		}

		/// <summary>The string upper-cased without leading and trailing blanks.</summary>
		public static string UpperTrim(string cString)
		{
			return (cString ?? "").Trim().ToUpperInvariant();
		}

		/// <summary>A logical value as the string "TRUE" or "FALSE" (what Str2Logic reads back).</summary>
		public static string Logic2Str(bool lValue)
		{
			return lValue ? "TRUE" : "FALSE";
		}

		/// <summary>A whole number as a string without blanks.</summary>
		public static string Int2Str(int nValue)
		{
			return nValue.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>A number with nDec decimals as a string without blanks (nLen: the width before trimming).</summary>
		public static string Float2Str(double nValue, uint nLen, uint nDec)
		{
			return nValue.ToString("F" + nDec, CultureInfo.InvariantCulture);
		}

		private static readonly Dictionary<string, uint> aClipboardFormats = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase);

		/// <summary>The number of a clipboard format by name: the same name gives the same number (0xC000 on).</summary>
		public static uint cmRegisterClipboardFormat(string cFormat)
		{
			lock (aClipboardFormats)
			{
				uint n;
				if (!aClipboardFormats.TryGetValue(cFormat, out n))
				{
					n = 0xC000u + (uint)aClipboardFormats.Count;
					aClipboardFormats[cFormat] = n;
				}
				return n;
			}
		}

		/// <summary>Deletes a file; true when it is gone.</summary>
		public static bool cmDeleteFile(string cFile)
		{
			try
			{
				if (File.Exists(cFile))
				{
					File.Delete(cFile);
				}
				return !File.Exists(cFile);
			}
			catch (IOException)
			{
				return false;
			}
			catch (UnauthorizedAccessException)
			{
				return false;
			}
		}

		private static int __LastSeparator(string cPath)
		{
			return Math.Max(Math.Max(cPath.LastIndexOf('\\'), cPath.LastIndexOf('/')), cPath.LastIndexOf(':'));
		}

		/// <summary>The drive and folder of a path, with its trailing separator ("" when it has none).</summary>
		public static string cmParseFilePath(string cPath)
		{
			cPath = cPath ?? "";
			return cPath.Substring(0, __LastSeparator(cPath) + 1);
		}

		/// <summary>The file name of a path (with its extension, without its folder).</summary>
		public static string cmParseName(string cPath)
		{
			cPath = cPath ?? "";
			return cPath.Substring(__LastSeparator(cPath) + 1);
		}

		/// <summary>The name of a new empty file in the folder (the temporary folder when empty), whose
		/// name starts with the prefix.</summary>
		public static string cmGetTempFileName(string cFolder, string cPrefix)
		{
			if (string.IsNullOrEmpty(cFolder))
			{
				return Path.GetTempFileName();
			}
			string cFile;
			do
			{
				cFile = Path.Combine(cFolder, (cPrefix ?? "") + Guid.NewGuid().ToString("N").Substring(0, 8) + ".tmp");
			}
			while (File.Exists(cFile));
			File.WriteAllBytes(cFile, new byte[0]);
			return cFile;
		}

		/// <summary>The extension of a path's file name, with its dot (callers compare it with ".rpt", ".CDX").</summary>
		public static string cmParseExt(string cPath)
		{
			cPath = cPath ?? "";
			int nDot = cPath.LastIndexOf('.');
			return nDot > __LastSeparator(cPath) ? cPath.Substring(nDot) : "";
		}

		/// <summary>The path without the extension of its file name.</summary>
		public static string cmParseAllWoExt(string cPath)
		{
			cPath = cPath ?? "";
			int nDot = cPath.LastIndexOf('.');
			return nDot > __LastSeparator(cPath) ? cPath.Substring(0, nDot) : cPath;
		}

		/// <summary>The file name of a path without its folder and extension.</summary>
		public static string cmParseWoExt(string cPath)
		{
			string c = cmParseAllWoExt(cPath);
			return c.Substring(__LastSeparator(c) + 1);
		}
	}
}
