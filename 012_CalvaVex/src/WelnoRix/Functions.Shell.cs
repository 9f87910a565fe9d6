using System;
using System.Runtime.InteropServices;
using Vulcan;
using CalvaVex.ReportPro3;
using CalvaVex.Classmate;
using static PririZa.Functions;

namespace WelnoRix
{
	public sealed partial class Functions
	{
		// the first bytes of an OLE compound file, the form of a report archive (.RPA)
		private static readonly byte[] aCompoundFileSignature = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };

		/// <summary>
		/// TRUE for a report archive (.RPA: an OLE compound file of the pages' metafiles); otherwise FALSE,
		/// with the message of an invalid report file if lShowErrorMsg.
		/// </summary>
		public static bool ValidReportArchiveFile(string cFileName, bool lShowErrorMsg)
		{
			bool lReturn = false;
			try
			{
				if (!string.IsNullOrEmpty(cFileName) && System.IO.File.Exists(cFileName))
				{
					byte[] aHead = new byte[aCompoundFileSignature.Length];
					using (System.IO.FileStream oFile = System.IO.File.OpenRead(cFileName))
					{
						lReturn = oFile.Read(aHead, 0, aHead.Length) == aHead.Length;
					}
					for (int i = 0; lReturn && i < aHead.Length; i++)
					{
						lReturn = aHead[i] == aCompoundFileSignature[i];
					}
				}
			}
			catch (System.IO.IOException)
			{
				lReturn = false;
			}
			catch (UnauthorizedAccessException)
			{
				lReturn = false;
			}
			if (!lReturn && lShowErrorMsg)
			{
				ErrorMsg(__Usual._NIL, rpLangString(4056), rpLangString(4057));
			}
			return lReturn;
		}

		/// <summary>
		/// Puts the recently used report files into the File menu's popup of them at nPos (when the File
		/// menu of a window of the shell oShell opens); each runs the shell's _Menu_OpenQuickFile.
		/// </summary>
		public static void UpdateQuickFileMenu(cMenu oMenu, int nPos, cMDIShell oShell)
		{
			rpBaseMenu oRpMenu = oMenu as rpBaseMenu;
			if (oRpMenu != null)
			{
				oRpMenu.SetQuickFiles(nPos, aQuickFiles, oShell);
			}
		}
	}
}
