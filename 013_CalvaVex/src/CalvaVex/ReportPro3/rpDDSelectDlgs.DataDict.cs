using System;
using System.Collections.Generic;
using CalvaVex.Classmate;
using Vulcan;
using static VulcanRTFuncs.Functions;

namespace CalvaVex.ReportPro3
{
	/// <summary>
	/// The data dictionary (Report.ini [General] DataDict names its file): an INI file listing the tables
	/// a report may use and their indexes, read by the table and index pick dialogs.
	///   [Tables]
	///   Name=Description,File,Driver,Type        (Type: RDD (the default), SQL or JAS)
	///   [Indexes Name]
	///   IndexName=File,Tag
	/// A table's attributes: 1 name, 2 description, 3 file, 4 driver, 5 type; an index's: 1 name, 2 file,
	/// 3 tag. A file named without its folder lies beside the dictionary.
	/// </summary>
	internal static class rpDataDictionary
	{
		internal static List<string[]> Read(string cDataDict, string cSection, int nFields)
		{
			List<string[]> aItems = new List<string[]>();
			string cFolder = CalvaVex_Classmate_Function.Functions.cmParseFilePath(cDataDict);
			__Array aEntries = new cIniFile(cDataDict).GetSection(cSection);
			uint nLen = ALen(aEntries);
			for (uint i = 1; i <= nLen; i++)
			{
				string[] aItem = new string[nFields];
				string[] aParts = ((string)aEntries.__GetElement(new int[] { (int)i - 1, 1 })).Split(',');
				aItem[0] = AllTrim((string)aEntries.__GetElement(new int[] { (int)i - 1, 0 }));
				for (int n = 1; n < nFields; n++)
				{
					aItem[n] = n - 1 < aParts.Length ? aParts[n - 1].Trim() : "";
				}
				aItems.Add(aItem);
			}
			// files named without a folder lie beside the dictionary
			int nFile = nFields == 5 ? 2 : 1;
			foreach (string[] aItem in aItems)
			{
				if (aItem[nFile] != "" && CalvaVex_Classmate_Function.Functions.cmParseFilePath(aItem[nFile]) == "")
				{
					aItem[nFile] = cFolder + aItem[nFile];
				}
			}
			return aItems;
		}
	}

	public partial class rpDDTableSelectDlg
	{
		protected List<string[]> aTables;
		protected int nSelected = -1;

		/// <summary>Offers the dictionary's tables (of the driver and type given, when given) and returns
		/// true when one was chosen.</summary>
		public virtual bool InitParams(string cDataDict, string cDriver, string cType)
		{
			Caption = PririZa.Functions.rpLangString(4707u);
			oCCOkBtn.Caption = PririZa.Functions.rpLangString(4005u);
			oCCCancelBtn.Caption = PririZa.Functions.rpLangString(4002u);
			aTables = new List<string[]>();
			foreach (string[] aTable in rpDataDictionary.Read(cDataDict, "Tables", 5))
			{
				if (aTable[4] == "")
				{
					aTable[4] = "RDD";
				}
				if ((Empty((__Usual)cType) || string.Equals(aTable[4], cType, StringComparison.OrdinalIgnoreCase))
					&& (Empty((__Usual)cDriver) || string.Equals(aTable[3], cDriver, StringComparison.OrdinalIgnoreCase)))
				{
					oDCTableList.AddItem(aTable[0], (__Usual)aTables.Count);
					aTables.Add(aTable);
				}
			}
			if (aTables.Count > 0)
			{
				oDCTableList.CurrentItemNo = 0;
			}
			Show();
			return Result == 1 && nSelected >= 0;
		}

		/// <summary>The table chosen is kept as the dialog closes (its list goes with its window).</summary>
		public override int OnClose(cEvent oEvent)
		{
			nSelected = oDCTableList.CurrentItemNo < 0 ? -1 : (int)oDCTableList.CurrentItemValue;
			return base.OnClose(oEvent);
		}

		protected virtual string _GetTableAttribute(uint nAttribute)
		{
			return nSelected < 0 ? "" : aTables[nSelected][(int)nAttribute - 1];
		}
	}

	public partial class rpDDIndexSelectDlg
	{
		protected List<string[]> aIndexes;
		protected int nSelected = -1;

		/// <summary>Offers the indexes the dictionary lists for the table and returns true when one was chosen.</summary>
		public virtual bool InitParams(string cDataDict, string cTable)
		{
			Caption = PririZa.Functions.rpLangString(4763u) + " " + cTable;
			oCCOkBtn.Caption = PririZa.Functions.rpLangString(4005u);
			oCCCancelBtn.Caption = PririZa.Functions.rpLangString(4002u);
			aIndexes = rpDataDictionary.Read(cDataDict, "Indexes " + AllTrim(cTable), 3);
			for (int i = 0; i < aIndexes.Count; i++)
			{
				oDCIndexList.AddItem(aIndexes[i][0], (__Usual)i);
			}
			if (aIndexes.Count > 0)
			{
				oDCIndexList.CurrentItemNo = 0;
			}
			Show();
			return Result == 1 && nSelected >= 0;
		}

		/// <summary>The index chosen is kept as the dialog closes (its list goes with its window).</summary>
		public override int OnClose(cEvent oEvent)
		{
			nSelected = oDCIndexList.CurrentItemNo < 0 ? -1 : (int)oDCIndexList.CurrentItemValue;
			return base.OnClose(oEvent);
		}

		protected virtual string _GetIndexAttribute(uint nAttribute)
		{
			return nSelected < 0 ? "" : aIndexes[nSelected][(int)nAttribute - 1];
		}
	}
}
