namespace PririZa
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;
	using Vulcan;
	using CalvaVex.Classmate;
	using CalvaVex.ReportPro3;
	using static VulcanRTFuncs.Functions;
	using CmFunc = CalvaVex_Classmate_Function.Functions;

	// The data-source helpers of the report library: opening tables through a driver, temporary files,
	// the list of drivers (RpWin.INI [DataDrivers]) and the marking of the fields an expression uses.
	public sealed unsafe partial class Functions
	{
		/// <summary>The library's start-up call, made by the programs for each library they use: the
		/// library's globals start from their initial values (its set-up from RpWin.INI is
		/// rpDataSourceDLLInit, which the designer's start calls).</summary>
		public static void __n9f7b49565799606c48825301()
		{
		}

		/// <summary>Opens a table through a driver (in a new work area, or in the selected one) under the
		/// alias given (a unique one when empty).</summary>
		/// <returns>The work area of the table, 0 when it could not be opened (with a message when lShowMsg).</returns>
		public static uint OpenRDDTable(bool lNewArea, string cDriver, string cFile, string cAlias, bool lShared, bool lReadOnly, bool lShowMsg)
		{
			uint nArea = 0;

			if (Empty((__Usual)cAlias))
			{
				cAlias = GetUniqueAlias();
			}

			IncErrorTrapCount();
			try
			{
				if (VODBUseArea(lNewArea, cDriver, cFile, cAlias, lShared, lReadOnly))
				{
					nArea = VODBGetSelect();
				}
			}
			catch
			{
				nArea = 0;
			}
			DecErrorTrapCount();

			if (nArea == 0 && lShowMsg)
			{
				ErrorMsg(__Usual._NIL, rpLangString(4058u), rpLangString(4054u) + cFile);
			}

			return nArea;
		}

		/// <summary>The name of a file that does not exist yet in the temporary folder, with the extension
		/// given (with or without its dot).</summary>
		public static string TempFile(string cExt)
		{
			string cFolder = System.IO.Path.GetTempPath();
			string cFile;

			cExt = AllTrim(cExt);
			if (cExt.StartsWith("."))
			{
				cExt = cExt.Substring(1);
			}

			do
			{
				cFile = System.IO.Path.Combine(cFolder, "rp" + Guid.NewGuid().ToString("N").Substring(0, 6) + "." + cExt);
			} while (System.IO.File.Exists(cFile));

			return cFile;
		}

		/// <summary>Fills the list of data sources from RpWin.INI [DataDrivers] (each entry
		/// "Description, Driver[, ClassName]", as the configuration dialog writes them); without
		/// entries, the DBF driver alone.</summary>
		public static void InitDataSourceList()
		{
			cIniFile oIni;
			__Array aData;
			uint nLen;

			oDataSourceList = new List<DataSourceItem>();

			if (File(GetAssemblyDirectory() + "RpWin.INI"))
			{
				oIni = new cIniFile(GetAssemblyDirectory() + "RpWin.INI");
			}
			else
			{
				oIni = new cIniFile(WorkDir() + "RpWin.INI");
			}

			aData = oIni.GetSection("DataDrivers");
			nLen = ALen(aData);
			for (uint i = 1; i <= nLen; i++)
			{
				string[] aParts = ((string)aData.__GetElement(new int[] { (int)i - 1, 1 })).Split(',');
				if (aParts.Length < 2)
				{
					continue;
				}
				string cClass = aParts.Length > 2 ? aParts[2].Trim() : "";
				oDataSourceList.Add(new DataSourceItem(aParts[0].Trim(), aParts[1].Trim(), cClass == "" ? "rpRDDTable" : cClass));
			}

			if (oDataSourceList.Count == 0)
			{
				oDataSourceList.Add(new DataSourceItem("DBF (CDX)", "DBFCDX", "rpRDDTable"));
			}
		}

		/// <summary>The key of an ascending part of a sort order that has descending parts (BuildOptimizedSort:
		/// such an index is built in the binary collation).</summary>
		public static string _rpSKA(string cKey)
		{
			return cKey;
		}

		/// <summary>The key of a descending part of a sort order: each character's code turned round
		/// (255 - code), so that the binary order of the keys is the reverse of the values' order.</summary>
		public static string _rpSKD(string cKey)
		{
			char[] aKey = cKey.ToCharArray();
			for (int i = 0; i < aKey.Length; i++)
			{
				aKey[i] = (char)(255 - (aKey[i] & 0xFF));
			}
			return new string(aKey);
		}

		/// <summary>Marks each field of aFlds that the expression names (as Table.Field) as used.</summary>
		public static void TagUsedFields(__Array aFlds, uint nFlds, string cExp)
		{
			if (nFlds == 0 || Empty((__Usual)cExp))
			{
				return;
			}

			// a blank at the end, so that the last token ends on a delimiter as the matcher expects
			byte[] aBytes = System.Text.Encoding.Default.GetBytes(cExp + " ");
			uint nLen = (uint)aBytes.Length;

			fixed (byte* pWork = aBytes)
			{
				uint nStart = 1;
				while (nStart <= nLen)
				{
					uint nStop = NextTokenPos(pWork, nStart, nLen, "$!&*()-+=[]{}<>,./@ ");
					if (nStop == nStart || !MatchFieldToken(aFlds, nFlds, pWork, nLen, ref nStart, nStop))
					{
						nStart = nStop + 1;
					}
				}
			}
		}
	}
}
