using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using CalvaVex.Classmate;
using CalvaVex.ReportPro3;
using Vulcan;
using Xunit;
using W = VeltaTro.Functions;

// The designer as Pelromex.Exe.Functions.Start runs it: the module init, the application object (cAppEx),
// ReportPro's init, the shell window and the application's loop. The user's choices arrive as the
// WM_COMMAND messages of the menu items' IDs, sent to the shell window as Windows sends them.
public unsafe partial class DesignerShellTests : IDisposable
{
	const uint WM_COMMAND = 0x0111, WM_MENUSELECT = 0x011F, WM_LBUTTONDOWN = 0x0201, GW_CHILD = 5, GW_HWNDNEXT = 2, MF_POPUP = 0x10;
	const uint ID_NEWREPORT = 10001, ID_OPENREPORT = 10007, ID_EXIT = 10018, ID_TILE = 10060, ID_CASCADE = 10062;
	const uint ID_HELPINDEX = 10070, ID_ABOUT = 10072, ID_SAVEAS = 10010, ID_CLOSE = 10008, ID_PRINT = 10015;

	delegate void TimerProc(void* hWnd, uint uMsg, UIntPtr nID, uint nTime);

	static cAppEx oApp;
	static readonly string cDir = Path.Combine(Path.GetTempPath(), "pelromex" + Guid.NewGuid().ToString("N"));

	// a table for the reports' data source (the open-table dialog takes the file WIN32STUB_FILEDIALOG names)
	static string Table()
	{
		string cTable = Path.Combine(cDir, "people.dbf");
		if (!File.Exists(cTable))
		{
			Directory.CreateDirectory(cDir);
			Assert.True(VulcanRTFuncs.Functions.DBCreate(cTable, new __Array(new __Array("NAME", "C", 10, 0), new __Array("AGE", "N", 3, 0)), "DBFCDX"));
			Assert.True(VulcanRTFuncs.Functions.DBUseArea(true, "DBFCDX", cTable));
			VulcanRTFuncs.Functions.DBAppend();
			VulcanRTFuncs.Functions.VODBFieldPut(1u, "Anna");
			VulcanRTFuncs.Functions.VODBFieldPut(2u, 31);
			VulcanRTFuncs.Functions.DBCloseArea();
		}
		return cTable;
	}

	// fRun with the stand-in's setting cVar at cValue, while a 50 ms timer hands each window of the shell's
	// top level (its handle and object) to fAnswer, as a user who answers the dialogs that come up
	static void Answering(rpShellWindow oShell, string cVar, string cValue, Action<IntPtr, cWindow> fAnswer, Action fRun)
	{
		TimerProc fTimer = (h, m, id, t) =>
		{
			for (void* hTop = W.GetWindow(oShell.Handle(), 0); hTop != null; hTop = W.GetWindow(hTop, GW_HWNDNEXT))
			{
				fAnswer((IntPtr)hTop, CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)hTop));
			}
		};
		UIntPtr nTimer = W.SetTimer(null, UIntPtr.Zero, 50, (void*)Marshal.GetFunctionPointerForDelegate(fTimer));
		Environment.SetEnvironmentVariable(cVar, cValue);
		try
		{
			fRun();
		}
		finally
		{
			Environment.SetEnvironmentVariable(cVar, null);
			W.KillTimer(null, nTimer);
			GC.KeepAlive(fTimer);
		}
	}

	// File, New report in the shell: the user takes the driver offered and the table
	static rpDesigner NewReport(rpShellWindow oShell)
	{
		Answering(oShell, "WIN32STUB_FILEDIALOG", Table(), (h, o) => (o as rpDBDriverDlg)?.OkBtn(), () => Command(oShell, ID_NEWREPORT));
		return (rpDesigner)oShell.GetActiveMDIChild();
	}

	public void Dispose()
	{
		VulcanRTFuncs.Functions.DBCloseAll();
		if (Directory.Exists(cDir))
		{
			Directory.Delete(cDir, true);
		}
	}

	// what Start does up to the application's loop (cAppEx.Start)
	static rpShellWindow StartShell()
	{
		if (oApp == null)
		{
			typeof(rpShellWindow).Assembly.GetType("Vulcan.Module1").GetMethod("__InitProcs", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
			oApp = new cAppEx();
			CalvaVex_Classmate_Gui.Functions.cmGUIDLLInit();
		}
		WelnoRix.Functions.ReportProInit();
		return new rpShellWindow();
	}

	// File, Exit, and the application's loop until the shell is gone (the rest of cAppEx.Start)
	static void Exit(rpShellWindow oShell)
	{
		W.PostMessage(oShell.Handle(), WM_COMMAND, ID_EXIT, 0);
		oApp.Exec();
		WelnoRix.Functions.ReportProUnInit();
	}

	static void Command(cWindow oWindow, uint nID)
	{
		W.SendMessage(oWindow.Handle(), WM_COMMAND, nID, 0);
	}

	// the report window's body band
	static rpBand Body(rpDesigner oDesign)
	{
		return Enumerable.Range(0, (int)VulcanRTFuncs.Functions.ALen(oDesign.Section.aBands)).Select(i => (rpBand)__Usual.ToObject(oDesign.Section.aBands[i])).First(b => b.nBandType == 500);
	}

	// a drag with the left button in the report window, from (x, y) by (dx, dy)
	static void Drag(rpDesigner oDesign, int x, int y, int dx, int dy)
	{
		W.SendMessage(oDesign.Handle(), WM_LBUTTONDOWN, 1, (y << 16) | x);
		W.SendMessage(oDesign.Handle(), WM_MOUSEMOVE, 1, ((y + dy) << 16) | (x + dx));
		W.SendMessage(oDesign.Handle(), WM_LBUTTONUP, 0, ((y + dy) << 16) | (x + dx));
	}

	static T Child<T>(void* hParent) where T : cWindow
	{
		return Children(hParent).OfType<T>().FirstOrDefault();
	}

	[Fact]
	public void ShellOpensWithItsMenuAndToolbarAndOffersTheDataDictionaryOfReportIni()
	{
		// Report.ini in the current directory, where the program is started
		string cCurrent = Environment.CurrentDirectory;
		Directory.CreateDirectory(cDir);
		Environment.CurrentDirectory = cDir;
		File.WriteAllText("Report.ini", "[General]\r\nDataDict=Sales.dd\r\n");
		rpShellWindow oShell = StartShell();
		try
		{
			Assert.IsType<rpShellMenu>(oShell.Menu);
			Assert.True(W.GetMenu(oShell.Handle()) == oShell.Menu.Handle());
			Assert.IsType<rpShellToolbar>(oShell.ToolBar);
			// the runner's own arguments stood on the command line: none is a report, each was passed over
			Assert.Equal(0u, VulcanRTFuncs.Functions.ALen(oShell.MDIChildren));
			Command(oShell, ID_OPENREPORT);          // no file is chosen in the open dialog
			Assert.Equal("Sales.dd", oShell.DefaultDataDict);
		}
		finally
		{
			Environment.CurrentDirectory = cCurrent;
			Exit(oShell);
		}
		Assert.False(W.IsWindow(oShell.Handle()));
	}

	[Fact]
	public void HelpAboutShowsTheTitleOverTheDisabledShellUntilClickedAndHelpGoesOnWithoutAHelpFile()
	{
		rpShellWindow oShell = StartShell();
		try
		{
			Command(oShell, ID_ABOUT);
			rpSplash oAbout = Child<rpSplash>(oShell.Handle());
			Assert.NotNull(oAbout);
			Assert.False(oShell.Enabled);
			W.SendMessage(oAbout.Handle(), WM_LBUTTONDOWN, 1, 0);
			Assert.True(oShell.Enabled);
			Assert.Null(Child<rpSplash>(oShell.Handle()));
			Command(oShell, ID_HELPINDEX);           // WinHelp finds no help file: the shell goes on
			Assert.True(W.IsWindow(oShell.Handle()));
		}
		finally
		{
			Exit(oShell);
		}
	}

	[Fact]
	public void FileNewGivesAReportWindowWithItsDefaultSection()
	{
		rpShellWindow oShell = StartShell();
		try
		{
			rpDesigner oDesign = NewReport(oShell);
			Assert.NotNull(oDesign);
			Assert.IsType<rpReportMenu>(oDesign.Menu);
			Assert.Equal(1u, VulcanRTFuncs.Functions.ALen(oDesign.Sections));
			Assert.Equal(1, oDesign.SectionNo);
			Assert.NotNull(oDesign.Section);
			Assert.True(oDesign.IsValid);
			oDesign.lReportUpdated = false;
		}
		finally
		{
			Exit(oShell);
		}
	}

	[Fact]
	public void WindowTileAndCascadeArrangeTheReportWindows()
	{
		rpShellWindow oShell = StartShell();
		try
		{
			rpDesigner oFirst = NewReport(oShell), oSecond = NewReport(oShell);
			oFirst.lReportUpdated = oSecond.lReportUpdated = false;
			Command(oShell, ID_TILE);                // the active report window's menu command
			Vulcan.VO._winRECT r1, r2;
			W.GetWindowRect(oFirst.Handle(), &r1);
			W.GetWindowRect(oSecond.Handle(), &r2);
			Assert.True(r1.left == r2.left || r1.top == r2.top);
			Assert.False(r1.left == r2.left && r1.top == r2.top);
			Assert.True(r1.right <= r2.left || r2.right <= r1.left || r1.bottom <= r2.top || r2.bottom <= r1.top);
			Command(oShell, ID_CASCADE);
			W.GetWindowRect(oFirst.Handle(), &r1);
			W.GetWindowRect(oSecond.Handle(), &r2);
			Assert.True(r1.left != r2.left && r1.top != r2.top);      // overlapping, each a step further
		}
		finally
		{
			Exit(oShell);
		}
	}

	[Fact]
	public void ExitAsksToSaveAChangedReportFirst()
	{
		rpShellWindow oShell = StartShell();
		rpDesigner oDesign = NewReport(oShell);
		Assert.True(oDesign.lReportUpdated);
		string cSaved = Path.Combine(cDir, "exit.rpt");
		Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", Path.Combine(cDir, "exit"));     // the default extension is added
		try
		{
			Exit(oShell);                            // the stand-in's message box answers Yes: save it, as what?
		}
		finally
		{
			Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", null);
		}
		Assert.True(File.Exists(cSaved));
		Assert.True(WelnoRix.Functions.ValidReportFile(cSaved, false));
		Assert.False(W.IsWindow(oShell.Handle()));
	}

	// the user answers No to "save the changes?" (the stand-in's message box presses WIN32STUB_MESSAGEBOX's button)
	[Fact]
	public void CloseOfAChangedReportAnsweredNoClosesItWithoutSaving()
	{
		rpShellWindow oShell = StartShell();
		rpDesigner oDesign = NewReport(oShell);
		Environment.SetEnvironmentVariable("WIN32STUB_MESSAGEBOX", "7");                          // IDNO
		Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", Path.Combine(cDir, "close"));  // were it asked where to save
		try
		{
			Command(oShell, ID_CLOSE);
			Assert.False(W.IsWindow(oDesign.Handle()));
			Assert.False(File.Exists(Path.Combine(cDir, "close.rpt")));
		}
		finally
		{
			Environment.SetEnvironmentVariable("WIN32STUB_MESSAGEBOX", null);
			Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", null);
			Exit(oShell);
		}
	}

	// File, Print: the print dialog answered OK (WIN32STUB_PRINTDIALOG), the report's page reaches the printer
	[Fact]
	public void FilePrintPrintsTheReportsPagesThroughThePrintDialog()
	{
		string cPages = Path.Combine(cDir, "pages");
		Directory.CreateDirectory(cPages);
		Environment.SetEnvironmentVariable("WIN32STUB_PRINTER_DIR", cPages);
		Environment.SetEnvironmentVariable("WIN32STUB_PRINTDIALOG", "OK");
		rpShellWindow oShell = StartShell();
		try
		{
			NewReport(oShell).lReportUpdated = false;
			Command(oShell, ID_PRINT);
			for (var oWatch = Stopwatch.StartNew(); Directory.GetFiles(cPages).Length == 0 && oWatch.ElapsedMilliseconds < 10000; )
			{
				oApp.ExecWhileEvents();
			}
			Assert.Single(Directory.GetFiles(cPages, "*.emf"));
		}
		finally
		{
			Environment.SetEnvironmentVariable("WIN32STUB_PRINTDIALOG", null);
			Environment.SetEnvironmentVariable("WIN32STUB_PRINTER_DIR", null);
			Exit(oShell);
		}
	}

	[Fact]
	public void StartOpensTheReportNamedOnTheCommandLineAndPassesOverANameThatIsNoReport()
	{
		// a report to name: a new one, saved
		string cReport = Path.Combine(cDir, "cmdline.rptx"), cNoReport = Path.Combine(cDir, "notes.txt");
		rpShellWindow oShell = StartShell();
		try
		{
			rpDesigner oDesign = NewReport(oShell);
			Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", cReport);
			Command(oShell, ID_SAVEAS);
			Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", null);
			Assert.False(oDesign.lReportUpdated);
		}
		finally
		{
			Exit(oShell);
		}
		File.WriteAllText(cNoReport, "no report");

		// the program as the README starts it; the report it opens becomes the first of the recent files
		string cExe = typeof(rpShellWindow).Assembly.Location, cIni = Path.Combine(Path.GetDirectoryName(cExe), "RpWin.INI");
		File.Delete(cIni);
		var oInfo = new ProcessStartInfo("mono", "\"" + cExe + "\" \"" + cNoReport + "\" \"" + cReport + "\"");
		oInfo.UseShellExecute = false;
		oInfo.RedirectStandardError = true;
		oInfo.WorkingDirectory = cDir;
		using (Process oProcess = Process.Start(oInfo))
		{
			string cErrors = "";
			oProcess.ErrorDataReceived += (o, e) => { lock (oInfo) cErrors += e.Data + "\n"; };
			oProcess.BeginErrorReadLine();
			Stopwatch oWatch = Stopwatch.StartNew();
			while (oWatch.ElapsedMilliseconds < 30000 && !(File.Exists(cIni) && File.ReadAllText(cIni).Contains(cReport)) && !oProcess.HasExited)
			{
				System.Threading.Thread.Sleep(100);
			}
			bool lRunning = !oProcess.HasExited;
			if (lRunning)
			{
				oProcess.Kill();
			}
			oProcess.WaitForExit();
			Assert.True(lRunning, cErrors);
			Assert.Contains("QF1=" + cReport, File.ReadAllText(cIni));
			lock (oInfo) Assert.Contains("This file is not a valid report file.", cErrors);
		}
	}

	[Fact]
	public void TheFileMenuOffersTheReportsSavedAndOpensOneChosenThere()
	{
		string cReport = Path.Combine(cDir, "recent.rptx");
		rpShellWindow oShell = StartShell();
		try
		{
			rpDesigner oDesign = NewReport(oShell);
			Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", cReport);
			Command(oShell, ID_SAVEAS);
			Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", null);
			oDesign.EndWindow();
			Assert.Null(oShell.GetActiveMDIChild());

			// the user opens the File menu's popup of recent reports (position 5): it lists the report first
			void* hFile = oShell.Menu.hFileMenu;
			W.SendMessage(oShell.Handle(), WM_MENUSELECT, 5u | (MF_POPUP << 16), (int)(IntPtr)hFile);
			void* hRecent = W.GetSubMenu(oShell.Menu.hFileMenu, 5);
			Assert.True(W.GetMenuItemCount(hRecent) >= 1);
			Assert.Equal(445u, W.GetMenuItemID(hRecent, 0));
			Assert.Equal(cReport, oShell.Menu.GetItemAttributes(445u, false).Description);

			Command(oShell, 445u);                   // and chooses it
			rpDesigner oOpened = (rpDesigner)oShell.GetActiveMDIChild();
			Assert.NotNull(oOpened);
			Assert.Equal(cReport, oOpened.oRpReport.cRptFile);
			oOpened.lReportUpdated = false;
		}
		finally
		{
			Exit(oShell);
		}
	}

	static void WithFile(string cFile, Action fAction)
	{
		Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", cFile);
		try
		{
			fAction();
		}
		finally
		{
			Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", null);
		}
	}

	[Fact]
	public void SaveAsWritesRptAndRptxAndFileOpenReadsEachBack()
	{
		rpShellWindow oShell = StartShell();
		try
		{
			rpDesigner oDesign = NewReport(oShell);
			oDesign.oRpReport.cReportTitle = "Staff";
			WithFile(Path.Combine(cDir, "staff"), () => Command(oShell, ID_SAVEAS));          // the default extension: .rpt
			WithFile(Path.Combine(cDir, "staff.rptx"), () => Command(oShell, ID_SAVEAS));
			oDesign.EndWindow();
			foreach (string cName in new[] { "staff.rpt", "staff.rptx" })
			{
				string cFile = Path.Combine(cDir, cName);
				Assert.True(WelnoRix.Functions.ValidReportFile(cFile, false));
				WithFile(cFile, () => Command(oShell, ID_OPENREPORT));
				rpDesigner oOpened = (rpDesigner)oShell.GetActiveMDIChild();
				Assert.Equal(cFile, oOpened.oRpReport.cRptFile);
				Assert.Equal("Staff", oOpened.oRpReport.cReportTitle);
				Assert.Equal(1u, VulcanRTFuncs.Functions.ALen(oOpened.Sections));
				Assert.False(oOpened.lReportUpdated);
				oOpened.EndWindow();
			}
		}
		finally
		{
			Exit(oShell);
		}
	}
}
