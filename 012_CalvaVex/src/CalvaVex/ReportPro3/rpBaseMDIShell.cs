/*
 * Hosts report work as an MDI shell: each entry point creates a designer, wizard or archive viewer
 * child with this shell as owner, and a designer or viewer whose load step fails is ended again.
 * Methods that take a data dictionary store it in DefaultDataDict, which drag-and-drop and
 * quick-file opening later reuse. Quick files pass from _Menu_OpenQuickFile to _OpenQuickFile,
 * which maps the event's wParam to an entry of aQuickFiles. OnQuickFileSelect then sends the file
 * to OpenReportFile or OpenReportArchive, and both record a successfully opened file with
 * SaveQuickFileName. OnMenuSelect refreshes that menu when the file menu item at nQFMenuPos is
 * selected.
 */
using Vulcan;
using Vulcan.Internal;
using CalvaVex.Classmate;
using Codeblocks;

namespace CalvaVex.ReportPro3
{

	public class rpBaseMDIShell : cMDIShell
	{
		/// <summary>
		/// Menu index of the quick-file item that OnMenuSelect checks. It starts at 0 and is set
		/// through QuickFileMenuPos. A negative value turns the refresh off.
		/// </summary>
		protected int nQFMenuPos;

		/// <summary>
		/// Last data dictionary passed to any open, new or wizard method. Files opened without one,
		/// by drop or by quick-file selection, use this value.
		/// </summary>
		public string DefaultDataDict;

		public rpBaseMDIShell(params __Usual[] args) : base(args)
		{
		}

		/// <summary>
		/// Returns true only when the designer accepted the new label report. Otherwise the
		/// half-built designer window is ended, so no empty child is left open.
		/// </summary>
		public virtual bool NewLabelReport(string cDataDict)
		{
			bool lResult;
			DefaultDataDict = cDataDict;
			rpDesigner oDesign = new rpDesigner((__Usual)this);
			if (!oDesign.NewLabelReport(cDataDict))
			{
				oDesign.EndWindow();
				oDesign = null;
			}
			lResult = oDesign != null;
			return lResult;
		}

		[ClipperCallingConvention(new string[] { "oEvent" })]
		public virtual void _Menu_OpenQuickFile(params __Usual[] n)
		{
			__Usual uEvent = default(__Usual);
			// The event arrives as an optional first argument; when none is passed, uEvent stays
			// NIL.
			if (n != null && n.Length > 0)
			{
				uEvent = n[0];
			}
			_OpenQuickFile((cEvent)(object)__Usual.ToObject(uEvent));
		}

		public virtual bool _OpenQuickFile(cEvent oEvent)
		{
			// wParam is offset by 444, so wParam 446 gives nPos 2 and selects aQuickFiles index 1,
			// the second entry. A wParam of 444 or less yields an nPos of zero or below, which the
			// range check rejects.
			int nPos = (int)(oEvent.wParam - 444u);
			string cFile = "";
			// nPos is 1-based and checked against ALen, while __GetElement takes a 0-based index,
			// hence nPos - 1.
			if (nPos > 0 && (uint)nPos <= VulcanRTFuncs.Functions.ALen(WelnoRix.Functions.aQuickFiles))
			{
				cFile = (string)WelnoRix.Functions.aQuickFiles.__GetElement(nPos - 1);
				OnQuickFileSelect(cFile);
			}
			// Returns false whether or not a file was opened.
			return false;
		}

		public virtual unsafe void HelpUsingHelp()
		{
			VeltaTro.Functions.WinHelp((void*)(nint)hWnd, new __Psz((string)null), 4u, 0u);
		}

		/// <summary>
		/// When the driver dialog's InitParams succeeds, the DBF environment and then the data
		/// source list are re-initialised. When it fails, neither is touched and false is returned.
		/// </summary>
		public virtual bool ConfigureReportPro()
		{
			DriverConfigDialog oDlg = new DriverConfigDialog((__Usual)this);
			if (oDlg.InitParams())
			{
				WelnoRix.Functions.InitDBFEnvironment();
				PririZa.Functions.InitDataSourceList();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the wizard's InitParams result directly. Unlike the designer methods, nothing
		/// here ends the wizard on failure.
		/// </summary>
		public virtual bool CrossTabReportWizard(string cDataDict)
		{
			DefaultDataDict = cDataDict;
			rpCrossTabWizard oCrossWiz = new rpCrossTabWizard((__Usual)this);
			return oCrossWiz.InitParams(cDataDict);
		}

		public override int OnDropFiles(cFileDropEvent oEvent)
		{
			// Saves the current pointer and shows a different cursor while the files are
			// processed. The old pointer is restored before the event goes to the base handler.
			cPointer oOldPointer = Pointer;
			this.Pointer = new cPointer((__Usual)(System.IntPtr)32514);
			Pointer.SetCursor();
			__Array aFiles = oEvent.Files;
			uint nFiles = VulcanRTFuncs.Functions.ALen(aFiles);
			string cFile = "";
			uint i = 1;
			// Walks the array with i from 1 to nFiles and reads index i - 1. Each file is tried as
			// a report first, then as an archive. A file that is neither is skipped with no
			// message, unlike in OnQuickFileSelect.
			while (i <= nFiles)
			{
				cFile = (string)aFiles.__GetElement((int)i - 1);
				if (WelnoRix.Functions.ValidReportFile(cFile, false))
				{
					OpenReportFile(cFile, DefaultDataDict);
				}
				else
				{
					if (WelnoRix.Functions.ValidReportArchiveFile(cFile, true))
					{
						OpenReportArchive(cFile);
					}
				}
				i++;
			}
			this.Pointer = oOldPointer;
			return base.OnDropFiles(oEvent);
		}

		public virtual void HelpAbout()
		{
			new rpSplash((__Usual)this, (__Usual)true);
		}

		public virtual void HelpIndex()
		{
			CalvaVex_Classmate_Gui.Functions.HelpShowTopic((cWindow)this, VulcanRTFuncs.Functions.WorkDir() + "rp300.HLP", "");
		}

		/// <summary>
		/// Returns true only when the archive loaded. The viewer is then shown and the file added
		/// to the quick-file list; otherwise the viewer window is ended.
		/// </summary>
		public virtual bool OpenReportArchive(string cFile)
		{
			bool lResult;
			rpArchiveViewerMDIChild oArchiveViewer = new rpArchiveViewerMDIChild((__Usual)this);
			if (oArchiveViewer.LoadReportArchive(cFile))
			{
				oArchiveViewer.Show(1);
				WelnoRix.Functions.SaveQuickFileName(cFile);
			}
			else
			{
				oArchiveViewer.EndWindow();
				oArchiveViewer = null;
			}
			lResult = oArchiveViewer != null;
			return lResult;
		}

		public virtual bool LabelReportWizard(string cDataDict)
		{
			DefaultDataDict = cDataDict;
			rpLabelWizard oLabelWiz = new rpLabelWizard((__Usual)this);
			return oLabelWiz.InitParams(cDataDict);
		}

		public virtual bool NewCrossTabReport(string cDataDict)
		{
			bool lResult;
			DefaultDataDict = cDataDict;
			rpDesigner oDesign = new rpDesigner((__Usual)this);
			if (!oDesign.NewCrossTabReport(cDataDict))
			{
				oDesign.EndWindow();
				oDesign = null;
			}
			lResult = oDesign != null;
			return lResult;
		}

		public virtual bool NewReport(string cDataDict)
		{
			bool lResult;
			DefaultDataDict = cDataDict;
			rpDesigner oDesign = new rpDesigner((__Usual)this);
			if (!oDesign.NewReport(cDataDict))
			{
				oDesign.EndWindow();
				oDesign = null;
			}
			lResult = oDesign != null;
			return lResult;
		}

		/// <summary>
		/// Reads WarnOnExit from RpWin.INI in the work directory, defaulting to false. If the user
		/// answers no to the prompt, it returns 0 and base.OnClose is skipped.
		/// </summary>
		public override int OnClose(cEvent oEvent)
		{
			int nResult;
			cIniFile oIni = new cIniFile(VulcanRTFuncs.Functions.WorkDir() + "RpWin.INI");
			if (oIni.GetLogic("Environment", "WarnOnExit", false))
			{
				if (!PririZa.Functions.YesNo((__Usual)this, PririZa.Functions.rpLangString(4986U), PririZa.Functions.rpLangString(4987U)))
				{
					return 0;
				}
			}
			nResult = base.OnClose(oEvent);
			return nResult;
		}

		public override unsafe int OnMenuSelect(cMenuSelectEvent oEvent)
		{
			// Refreshes only when the selection's menu handle is the file menu and the low word of
			// wParam equals nQFMenuPos. A negative nQFMenuPos never matches.
			if (nQFMenuPos >= 0 && oEvent.lParam == (nint)oMenu.hFileMenu && VulcanRTFuncs.Functions.LoWord(oEvent.wParam) == nQFMenuPos)
			{
				WelnoRix.Functions.UpdateQuickFileMenu(oMenu, nQFMenuPos, this);
			}
			return base.OnMenuSelect(oEvent);
		}

		/// <summary>
		/// Tries the name as a report file first, then as an archive. A name that is neither gets
		/// an error message with the file name appended to the message text.
		/// </summary>
		public virtual void OnQuickFileSelect(string cFile)
		{
			if (WelnoRix.Functions.ValidReportFile(cFile, false))
			{
				OpenReportFile(cFile, DefaultDataDict);
			}
			else if (WelnoRix.Functions.ValidReportArchiveFile(cFile, false))
			{
				OpenReportArchive(cFile);
			}
			else
			{
				PririZa.Functions.ErrorMsg(__Usual._NIL, PririZa.Functions.rpLangString(4058U), string.Concat(PririZa.Functions.rpLangString(4054U), cFile));
			}
		}

		public virtual void OnReportSave(string cFile)
		{
		}

		/// <summary>
		/// Follows the same flow as OpenReport, but the dialog has two filters and uses
		/// ReportFileOrArchiveBlock as its validator.
		/// </summary>
		public virtual bool OpenReport_Replaced(string cDataDict)
		{
			bool lResult;
			DefaultDataDict = cDataDict;
			cOpenFileDialog oDlg = new cOpenFileDialog((__Usual)this);
			oDlg.Flags = 524288U;
			oDlg.Caption = PririZa.Functions.rpLangString(4706U);
			oDlg.Filters = new __Array(new __Usual[] {
				(__Usual)new __Array(new __Usual[] { (__Usual)PririZa.Functions.rpLangString(4645U), (__Usual)("*" + PririZa.Functions.rpLangString(4646U)) }),
				(__Usual)new __Array(new __Usual[] { (__Usual)PririZa.Functions.rpLangString(4324U), (__Usual)"*.RPA" }) });
			// The dialog checks the chosen name with this block, which accepts either a report
			// file or a report archive.
			oDlg.CBValid = (__Usual)(Codeblock)new ReportFileOrArchiveBlock();
			oDlg.InitialDirectory = PririZa.Functions.DefaultReportPath();
			if (oDlg.Show(1))
			{
				// Any choice that is not a report file goes to OpenReportArchive with no further
				// archive check; the dialog's CBValid has already screened it.
				if (WelnoRix.Functions.ValidReportFile(oDlg.File, false))
				{
					lResult = OpenReportFile(oDlg.File, cDataDict);
				}
				else
				{
					lResult = OpenReportArchive(oDlg.File);
				}
			}
			else
			{
				lResult = false;
			}
			return lResult;
		}

		/// <summary>
		/// Loads the file into a new designer, then shows it and records it as a quick file, or
		/// ends the designer window if loading fails. DefaultDataDict is replaced here too,
		/// including on drops and quick-file selections, which pass its current value.
		/// </summary>
		public virtual bool OpenReportFile(string cFile, string cDataDict)
		{
			bool lResult;
			DefaultDataDict = cDataDict;
			rpDesigner oDesign = new rpDesigner((__Usual)this);
			if (oDesign.LoadReport(cFile, cDataDict))
			{
				oDesign.Show(1);
				WelnoRix.Functions.SaveQuickFileName(cFile);
			}
			else
			{
				oDesign.EndWindow();
				oDesign = null;
			}
			lResult = oDesign != null;
			return lResult;
		}

		/// <summary>
		/// Write-only access to nQFMenuPos; there is no getter.
		/// </summary>
		public virtual int QuickFileMenuPos
		{
			set
			{
				nQFMenuPos = value;
			}
		}

		public virtual bool StandardReportWizard(string cDataDict)
		{
			DefaultDataDict = cDataDict;
			rpStandardWizard oWiz = new rpStandardWizard((__Usual)this);
			return oWiz.InitParams(cDataDict);
		}

		/// <summary>
		/// Offers report, rptx and RPA filters. A cancelled dialog returns false; the only change
		/// left behind is to DefaultDataDict.
		/// </summary>
		public virtual bool OpenReport(string cDataDict)
		{
			bool lResult;
			DefaultDataDict = cDataDict;
			cOpenFileDialog oDlg = new cOpenFileDialog((__Usual)this);
			oDlg.Flags = 524288U;
			oDlg.Caption = PririZa.Functions.rpLangString(4706U);
			oDlg.Filters = new __Array(new __Usual[] {
				(__Usual)new __Array(new __Usual[] { (__Usual)PririZa.Functions.rpLangString(4645U), (__Usual)("*" + PririZa.Functions.rpLangString(4646U)) }),
				(__Usual)new __Array(new __Usual[] { (__Usual)(PririZa.Functions.rpLangString(4645U) + " (rptx)"), (__Usual)"*.rptx" }),
				(__Usual)new __Array(new __Usual[] { (__Usual)PririZa.Functions.rpLangString(4324U), (__Usual)"*.RPA" }) });
			oDlg.CBValid = (__Usual)(Codeblock)new ValidReportFileCodeblock();
			oDlg.InitialDirectory = PririZa.Functions.DefaultReportPath();
			if (oDlg.Show(1))
			{
				if (WelnoRix.Functions.ValidReportFile(oDlg.File, false))
				{
					lResult = OpenReportFile(oDlg.File, cDataDict);
				}
				else
				{
					lResult = OpenReportArchive(oDlg.File);
				}
			}
			else
			{
				lResult = false;
			}
			return lResult;
		}
	}
}
