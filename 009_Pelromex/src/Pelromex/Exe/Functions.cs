/*
 * Starts the report designer program and opens any report files named on the command line. Start
 * sets up the runtime, opens OLE, then hands control to CmStart with the name of cAppEx.
 * cAppEx.Start then initializes the report engine, builds the shell window and runs the event loop
 * until it ends. The shell window reads a default data dictionary from an INI file and opens each
 * valid report or archive given on the command line. The splash screen stays up until the first
 * close, command, menu or resize event.
 */
using global::System;
using global::System.Collections.Generic;
using global::System.Linq;
using global::System.Text;
using global::Pelromex.Exe;
namespace Pelromex.Exe {
using global::System;
using global::System.Collections;
using global::System.Collections.Generic;
using global::System.Diagnostics;
using global::System.Runtime.CompilerServices;
using global::System.Runtime.InteropServices;
using global::Vulcan;
using global::Vulcan.Runtime;
using global::CalvaVex.ReportPro3;
using global::CalvaVex.Classmate;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
[CompilerGlobalScope]
sealed partial class Functions {
    private Functions() {
    }
    [STAThread]
    public static void Start() {
		// This must run first so the runtime state and each library's setup are in place before
		// any OLE or GUI call.
		global::Vulcan.Module1.__InitProcs();
		global::CalvaVex_Classmate_Ole.Functions.OleInit();
		// The string matches the full name of cAppEx, declared below, whose Start override drives
		// the session.
		global::CalvaVex_Classmate_Gui.Functions.CmStart("CalvaVex.ReportPro3.cAppEx");
		global::CalvaVex_Classmate_Ole.Functions.OleUninit();
	    // Runs after CmStart returns, so finalizers of objects still alive run before Start
	    // returns.
	    GC.Collect(); GC.WaitForPendingFinalizers();
    }
}
} // Pelromex.Exe
namespace CalvaVex.ReportPro3 {
using global::System;
using global::System.Collections;
using global::System.Collections.Generic;
using global::System.Diagnostics;
using global::System.Runtime.CompilerServices;
using global::System.Runtime.InteropServices;
using global::Vulcan;
using global::Vulcan.Runtime;
using global::CalvaVex.Classmate;
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class rpShellWindow : rpBaseMDIShell {
	private const int ICON_APP = 1;
	private const int SW_SHOWMAXIMIZED = 3;
	/// <summary>
	/// Set to null by KillSplash, which makes repeated KillSplash calls harmless.
	/// </summary>
	protected rpSplash oSplashScn;
	/// <summary>
	/// Used only by Menu_OpenReport. It stays empty when Report.ini lacks the General/DataDict key,
	/// because "" is the default passed to GetString.
	/// </summary>
	protected String sDefaultDataDict = "";
	public unsafe rpShellWindow()
		: base(new __Usual[0]) {
		__Array aFileNames;
		uint dwFileCount;
		uint dwFileIndex;
		String cRptFileName = "";

		this.Caption = "ReportPro 3 for Vulcan";
		this.Menu = new rpShellMenu(new __Usual[] { this });
		Accelerator = new rpShellMenuAccelerator();
		this.ToolBar = new rpShellToolbar(new __Usual[] { this });
		QuickFileMenuPos = 5;
		this.SetIcon(ICON_APP, new RPAICON());
		this.EnableDropFiles(true);
		this.Show(SW_SHOWMAXIMIZED);
		this.UpdateWindow();

		// The window is shown and repainted before the splash is made, and the splash is given
		// this window's handle.
		oSplashScn = new rpSplash(new __Usual[] { (__Usual)this.Handle(4u), (__Usual)false });

		cIniFile oINI;
		// The path comes from the process's current directory, so the INI file that is read
		// depends on where the program was launched.
		oINI = new cIniFile(System.Environment.CurrentDirectory + "\\Report.ini");
		sDefaultDataDict = oINI.GetString("General", "DataDict", "");

		aFileNames = global::Pelromex.Exe.Functions.GetCmdLineReportFiles();
		dwFileCount = global::VulcanRTFuncs.Functions.ALen(aFileNames);
		if (dwFileCount != 0) {
			KillSplash();
			// The loop index is 1-based and is shifted to a 0-based element, so two files give
			// indices 1 and 2 and read elements 0 and 1.
			for (dwFileIndex = 1; dwFileIndex <= dwFileCount; dwFileIndex++) {
				cRptFileName = (string)aFileNames.__GetElement((int)dwFileIndex - 1);
				// A file is first tested as a report and only then as an archive. A file that
				// passes neither test is skipped with no message here.
				if (global::WelnoRix.Functions.ValidReportFile(cRptFileName, false)) {
					OpenReportFile(cRptFileName, "");
					global::CalvaVex_Classmate_Gui.Functions.GetAppObject().ExecWhileEvents();
				} else if (global::WelnoRix.Functions.ValidReportArchiveFile(cRptFileName, true)) {
					OpenReportArchive(cRptFileName);
					global::CalvaVex_Classmate_Gui.Functions.GetAppObject().ExecWhileEvents();
				}
			}
		}
	}
	/// <exclude />
	public virtual void Menu_CrossTabReportWizard() {
		this.CrossTabReportWizard("");
	}
	/// <exclude />
	public virtual void Menu_LabelReportWizard() {
		this.LabelReportWizard("");
	}
	/// <exclude />
	public virtual void KillSplash() {
		if (oSplashScn != null) {
			oSplashScn.EndWindow();
			oSplashScn = null;
		}
	}
	/// <exclude />
	public virtual void Menu_FileExit() {
		this.EndWindow();
	}
	/// <exclude />
	public virtual void Menu_ConfigureReportPro() {
		this.ConfigureReportPro();
	}
	/// <exclude />
	public override int OnHelp(cEvent oEvent) {
		global::CalvaVex_Classmate_Gui.Functions.HelpShowTopic(this, global::VulcanRTFuncs.Functions.WorkDir() + "rp300.HLP", "Table of Contents");
		return 0;
	}
	/// <exclude />
	public virtual void Menu_HelpIndex() {
		this.HelpIndex();
	}
	/// <exclude />
	public virtual void Menu_HelpAbout() {
		this.HelpAbout();
	}
	/// <exclude />
	public virtual void Menu_HelpUsingHelp() {
		this.HelpUsingHelp();
	}
	/// <exclude />
	public virtual void Menu_NewCrossTabReport() {
		this.NewCrossTabReport("");
	}
	/// <exclude />
	public virtual void Menu_NewLabelReport() {
		this.NewLabelReport("");
	}
	/// <exclude />
	public virtual void Menu_NewReport() {
		this.NewReport("");
	}
	/// <exclude />
	public virtual void Menu_OpenReport() {
		// Unlike the other menu commands, which pass "", this one passes the INI default.
		this.OpenReport(sDefaultDataDict);
	}
	/// <exclude />
	public virtual void Menu_OpenReportArchive() {
		this.OpenReportArchive("");
	}
	/// <exclude />
	public virtual void Menu_StandardReportWizard() {
		this.StandardReportWizard("");
	}
	/// <exclude />
	public override int OnClose(cEvent oEvent) {
		// Each event override below closes the splash first and then defers to the base class.
		this.KillSplash();
		return base.OnClose(oEvent);
	}
	/// <exclude />
	public override int OnCommand(cEvent oEvent) {
		this.KillSplash();
		return base.OnCommand(oEvent);
	}
	/// <exclude />
	public override int OnMenuInit(cMenuInitEvent oEvent) {
		this.KillSplash();
		base.OnMenuInit(oEvent);
		// Returns 0 whatever the base handler does.
		return 0;
	}
	/// <exclude />
	public override int OnSize(cSizeEvent oEvent) {
		this.KillSplash();
		return base.OnSize(oEvent);
	}

} // rpShellWindow

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class cAppEx : cApp {
	public cAppEx() {
	}
	public override __Usual Start() {
		global::WelnoRix.Functions.ReportProInit();
		rpShellWindow oWin;
		oWin = new rpShellWindow();
		// Exec returns when the loop ends. Only then are ADS connections cleared, before the
		// engine is uninitialized.
		Exec();
		global::AdsConnections.GetInst().Clear();
		oWin = null;
		global::WelnoRix.Functions.ReportProUnInit();
		return __Usual._NIL;
	}
} // cAppEx
} // CalvaVex.ReportPro3
