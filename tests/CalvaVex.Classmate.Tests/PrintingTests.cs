/*
 * Prints a Document, a cPrintServer that draws text, two lines and a rectangle through its
 * printer's DC, and checks the pages that arrive as .emf files in a per-test folder. Those files
 * are read back by a small record parser. The constructor creates the folder and points
 * WIN32STUB_PRINTER_DIR at it, and Dispose removes both; xUnit builds a new instance for each
 * test, so each test starts with no pages. Print jobs and the preview advance from the message
 * loop, so Pump dispatches messages until a condition holds or ten seconds pass. Further tests
 * cover export through a late-bound filter, the print dialogs, page ranges, and paper sizes in
 * several units.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using CalvaVex.Classmate;
using Vulcan;
using Vulcan.VO;
using Xunit;
using W = VeltaTro.Functions;

// Printing through cPrinter onto the stand-in printer (whose pages come back as .emf files of the folder
// WIN32STUB_PRINTER_DIR names), the print preview, the print dialogs; then the rules they rest on: page
// counting and page ranges, the printer's papers in the units of measure.
public unsafe class PrintingTests : IDisposable
{
	// A document of pages drawn through the printer's cHDC: a title, two lines and a rectangle each.
	public class Document : cPrintServer
	{
		/// <summary>
		/// NewPrinter sets this once the printer exists, since the printer is built with the
		/// document in hand.
		/// </summary>
		public cPrinter oPrinter;
		public int nPages = 2;
		public int nPage;
		public bool lBodyEnds = true;       // the last page's body says so (else PrintSetPage finds no next page)

		/// <summary>
		/// The printer asks for each page number in turn; asking past nPages ends the job here.
		/// </summary>
		public override int PrintSetPage(int nPageNo)
		{
			nPage = nPageNo;
			return nPageNo <= nPages ? PS_CONTINUE : PS_END;
		}

		public override int PrintPageBody()
		{
			void* hDC = oPrinter.hDC;
			IntPtr pText = Marshal.StringToHGlobalAnsi("Page " + nPage);
			W.TextOut(hDC, 100, 100, pText, 6);
			Marshal.FreeHGlobal(pText);
			// This creates a pen 2 units wide in COLORREF 0x0000FF (red), which puts a
			// pen-creation record on each page.
			oPrinter._CreatePen(0, 2, 0x0000FF);
			W.MoveToEx(hDC, 100, 200, null);
			W.LineTo(hDC, 1000, 200);
			W.LineTo(hDC, 1000, 300);
			oPrinter._CreateBrush(-1, 0xC0C0C0);
			W.Rectangle(hDC, 100, 400, 600, 700);
			// With lBodyEnds set, the last page's body ends the job. Without it, the job only ends
			// when PrintSetPage is asked for page nPages + 1.
			return lBodyEnds && nPage == nPages ? PS_END : PS_CONTINUE;
		}
	}

	// An export filter as the report designer's are called (late-bound): each page's metafile walked record by record.
	public class RecordingFilter
	{
		public string cFilename;
		public System.Collections.Generic.List<uint[]> aPages = new System.Collections.Generic.List<uint[]>();
		public bool lEnded;
		delegate int EnumProc(void* hDC, void* pTable, _WINENHMETARECORD* pRecord, int nHandles, void* pData);

		/// <summary>
		/// Collects the record types of one page's metafile in order, and returns true only when
		/// the export data carries a printer DC.
		/// </summary>
		public bool ExportMF(RPPageExportData* sPED, void* hMetaFile, int nPageNo)
		{
			var aTypes = new System.Collections.Generic.List<uint>();
			EnumProc fRecord = (h, t, r, n, d) => { aTypes.Add(r->iType); return 1; };
			W.EnumEnhMetaFile(null, hMetaFile, (void*)Marshal.GetFunctionPointerForDelegate(fRecord), null, null);
			GC.KeepAlive(fRecord);
			aPages.Add(aTypes.ToArray());
			return sPED->hPrinterDC != null;
		}

		public bool EndDoc() { lEnded = true; return true; }
	}

	public class ExportingPrinter : cPrinter
	{
		/// <summary>
		/// PrintExport takes its filter and file name from these fields; the test expects
		/// ExportFileName to show up as the filter's cFilename.
		/// </summary>
		public object ExportFilter = new RecordingFilter();
		public string ExportFileName = "out.txt";
		public ExportingPrinter(params __Usual[] args) : base(args) { }
	}

	delegate void TimerProc(void* hWnd, uint uMsg, UIntPtr nID, uint nTime);

	/// <summary>
	/// The folder name holds a new GUID per instance, so each test gets its own page folder.
	/// </summary>
	readonly string cDir = Path.Combine(Path.GetTempPath(), "printing-tests-" + Guid.NewGuid().ToString("N"));

	public PrintingTests()
	{
		Directory.CreateDirectory(cDir);
		Environment.SetEnvironmentVariable("WIN32STUB_PRINTER_DIR", cDir);
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("WIN32STUB_PRINTER_DIR", null);
		Directory.Delete(cDir, true);
	}

	static cPrinter NewPrinter(Document oDoc)
	{
		cPrinter oPrinter = new cPrinter(__Usual._NIL, new __Usual((object)oDoc));
		oDoc.oPrinter = oPrinter;
		return oPrinter;
	}

	// Runs the thread's messages until the condition holds (the print window starts the job from its timer).
	static void Pump(Func<bool> lDone)
	{
		_winMSG sMsg;
		// The ten-second limit means a job that never reaches the condition makes the following
		// assertion fail instead of hanging the run.
		DateTime dEnd = DateTime.Now.AddSeconds(10);
		while (!lDone() && DateTime.Now < dEnd)
		{
			// Flag 1 (PM_REMOVE) takes each queued message. Translating and dispatching runs the
			// timer and window procedures that move the job forward.
			while (W.PeekMessage(&sMsg, null, 0, 0, 1))
			{
				W.TranslateMessage(&sMsg);
				W.DispatchMessage(&sMsg);
			}
			// The loop sleeps between passes so it does not spin while waiting for the next timer.
			System.Threading.Thread.Sleep(10);
		}
	}

	// The records of an .emf file: their types, and the text of its EMR_EXTTEXTOUTW records.
	static (uint[] aTypes, string cText) Records(string cFile)
	{
		byte[] b = File.ReadAllBytes(cFile);
		var aTypes = new System.Collections.Generic.List<uint>();
		var sText = new StringBuilder();
		// Each EMF record starts with its type and its byte size, so the walk steps from record to
		// record by nSize.
		for (int nOff = 0; nOff + 8 <= b.Length;)
		{
			uint nType = BitConverter.ToUInt32(b, nOff), nSize = BitConverter.ToUInt32(b, nOff + 4);
			aTypes.Add(nType);
			if (nType == 84)
			{
				// In an EMR_EXTTEXTOUTW record, offset 44 holds the character count and offset 48
				// the start of the UTF-16 string, counted from the record start; "Page 1"
				// therefore takes 12 bytes.
				int nChars = BitConverter.ToInt32(b, nOff + 44), nStart = BitConverter.ToInt32(b, nOff + 48);
				sText.Append(Encoding.Unicode.GetString(b, nOff + nStart, 2 * nChars));
			}
			// The walk stops at EMR_EOF, or at a size below 8, which would keep it from moving on.
			if (nType == 14 || nSize < 8) break;
			nOff += (int)nSize;
		}
		return (aTypes.ToArray(), sText.ToString());
	}

	/// <summary>
	/// Sorting by name puts job1-page1 before job1-page2.
	/// </summary>
	string[] Pages() => Directory.GetFiles(cDir, "*.emf").OrderBy(f => f).ToArray();

	[Fact]
	public void PrintsBothPagesWithTheirRecords()
	{
		Document oDoc = new Document();
		cPrinter oPrinter = NewPrinter(oDoc);
		Assert.True(oPrinter.Print());
		// Print returns once the job has started. The pages are only written while messages are
		// pumped, until the printer is idle again.
		Pump(() => oPrinter.Mode == cPrinter.PM_IDLE);
		Assert.Equal(cPrinter.PM_IDLE, oPrinter.Mode);
		Assert.Equal(new[] { "job1-page1.emf", "job1-page2.emf" }, Pages().Select(Path.GetFileName));
		for (int i = 0; i < 2; i++)
		{
			var (aTypes, cText) = Records(Pages()[i]);
			Assert.Equal(1u, aTypes[0]);                                        // EMR_HEADER
			Assert.Equal(14u, aTypes.Last());                                   // EMR_EOF
			Assert.Contains(27u, aTypes);                                       // MoveToEx
			Assert.Equal(2, aTypes.Count(t => t == 54));                        // two LineTo
			Assert.Contains(43u, aTypes);                                       // Rectangle
			Assert.Contains(38u, aTypes);                                       // the pen created
			Assert.Equal("Page " + (i + 1), cText);
		}
		// LastPageNumber is the number of the last page printed.
		Assert.Equal(2, oPrinter.LastPageNumber);
	}

	[Fact]
	public void PreviewPagesGoesToAPageAndZooms()
	{
		Document oDoc = new Document();
		cPrinter oPrinter = NewPrinter(oDoc);
		Assert.True(oPrinter.Preview());
		cWindow oWin = oPrinter.PrintWindow;
		Assert.IsType<cPrintPreviewDialog>(oWin);
		// The preview dialog's child with ID 1000 is its preview control; WindowObjectFromHandle
		// maps that handle back to the library object.
		var oControl = (cPreviewControl)CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)W.GetDlgItem(oWin.Handle(), 1000));
		Pump(() => oControl.FirstPageNo == 1);                                   // page 1 comes from the message loop
		Assert.Equal(1, oControl.FirstPageNo);
		oControl.OnToolbarNextPage();
		Assert.Equal(2, oControl.FirstPageNo);
		oControl.OnToolbarNextPage();                                           // past the last page: it stays
		Assert.Equal(2, oControl.FirstPageNo);
		oControl.OnToolbarPrevPage();
		Assert.Equal(1, oControl.FirstPageNo);

		// the go-to-page dialog, answered from a timer while it runs modally
		TimerProc fAnswer = (h, m, id, t) =>
		{
			// GetWindow with 0 (GW_HWNDFIRST) and then 2 (GW_HWNDNEXT) walks the top-level windows
			// looking for the go-to-page dialog.
			for (void* hTop = W.GetWindow(oWin.Handle(), 0); hTop != null; hTop = W.GetWindow(hTop, 2))   // the top-level windows
			{
				// Once the dialog is found, its edit with ID 101 gets "2" and OK is pressed; the
				// return ends the walk.
				if (CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)hTop) is cPrintGoPageDialog oDlg)
				{
					((cMaskedEdit)CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)W.GetDlgItem(hTop, 101))).TextValue = "2";
					oDlg.OkBtn();
					return;
				}
			}
		};
		// The timer fires inside the dialog's modal loop, which lets it answer before
		// OnToolbarGotoPage returns. The delegate is kept alive until the timer has been killed.
		UIntPtr nTimer = W.SetTimer(null, UIntPtr.Zero, 50, (void*)Marshal.GetFunctionPointerForDelegate(fAnswer));
		oControl.OnToolbarGotoPage();
		W.KillTimer(null, nTimer);
		GC.KeepAlive(fAnswer);
		Assert.Equal(2, oControl.FirstPageNo);

		// zoom: fit the whole page, fit its width, full size; then back
		var oPage = (cPreviewPage)CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)W.GetDlgItem(oControl.Handle(), 1001));
		// At 300 x 300 the zoom starts at mode 0. Each ZoomIn steps 0 to 1 to 2 and then fails at
		// 2, and ZoomOut steps back to 1.
		oPage.Size = new cDimension(300, 300);
		oPage.CalcPageSize();
		Assert.False(oPage.NoZoom);
		Assert.Equal(0u, oPage.ZoomMode);
		Assert.True(oPage.ZoomIn(false));
		Assert.True(oPage.ZoomIn(false));
		Assert.Equal(2u, oPage.ZoomMode);
		Assert.False(oPage.ZoomIn(false));
		Assert.True(oPage.ZoomOut(false));
		Assert.Equal(1u, oPage.ZoomMode);

		// the preview prints nothing until its print button prints the pages shown; the preview stays
		Assert.Empty(Pages());
		oControl.OnToolbarPrint();
		// Printing from the preview returns the printer to PM_PREVIEW, not PM_IDLE, once the pages
		// are written.
		Pump(() => oPrinter.Mode == cPrinter.PM_PREVIEW);
		Assert.Equal(new[] { "Page 1", "Page 2" }, Pages().Select(f => Records(f).cText));
		Assert.Equal(2, oControl.FirstPageNo);

		// Terminate ends the preview and destroys its control, so the control's handle no longer
		// maps to an object.
		Assert.True(oPrinter.Terminate());
		Assert.Equal(cPrinter.PM_IDLE, oPrinter.Mode);
		Assert.Null(CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)W.GetDlgItem(oWin.Handle(), 1000)));
	}

	[Fact]
	public void ExportWalksThePagesAsPrinted()
	{
		Document oDoc = new Document();
		ExportingPrinter oPrinter = new ExportingPrinter(__Usual._NIL, new __Usual((object)oDoc));
		oDoc.oPrinter = oPrinter;
		// PrintExport completes within the call: right after it, the filter has both pages and its
		// EndDoc has run.
		Assert.True(oPrinter.PrintExport());
		var oFilter = (RecordingFilter)oPrinter.ExportFilter;
		Assert.Equal("out.txt", oFilter.cFilename);
		Assert.True(oFilter.lEnded);
		Assert.Equal(2, oFilter.aPages.Count);
		// The same document is then printed normally, so the export can be compared with it page
		// by page.
		Assert.True(oPrinter.Print());
		Pump(() => oPrinter.Mode == cPrinter.PM_IDLE);
		for (int i = 0; i < 2; i++)
		{
			// Records of type 37 are dropped from both lists before comparing, so only the
			// remaining records must match in kind and order.
			Assert.Equal(Records(Pages()[i]).aTypes.Where(t => t != 37).ToArray(), oFilter.aPages[i].Where(t => t != 37).ToArray());
		}
	}

	[Fact]
	public void DialogsGiveTheStandInPrinterAsDefaultAndCancel()
	{
		Document oDoc = new Document();
		cPrinter oPrinter = NewPrinter(oDoc);
		// SetPrinter2Default loads the default printer's name and paper into this cPrinter.
		Assert.True(oPrinter.SetPrinter2Default());
		Assert.Equal("Stand-in Printer", oPrinter.PrinterName);
		Assert.Equal(9, oPrinter.PaperSize);                                    // A4

		cPageSetupDialog oSetup = new cPageSetupDialog(__Usual._NIL);
		oSetup.Flags = 0x400 | 0x8;                                             // PSD_RETURNDEFAULT, hundredths of mm
		Assert.True(oSetup.Show(1));
		// A4 is 210 x 297 mm, returned here in hundredths of a millimetre.
		Assert.Equal(21000, oSetup.PaperSize.Width);
		Assert.Equal(29700, oSetup.PaperSize.Height);

		Assert.False(oPrinter.ShowPrintDlg());                                  // the user cancels
		// A cancel sets Error to PE_CANCELLED.
		Assert.Equal((int)cPrinter.PE_CANCELLED, oPrinter.Error);
		Assert.False(oPrinter.ShowPageSetupDlg());
		oPrinter.PromptForPrintDlg = true;                                      // a print asking first: cancelled, nothing printed
		Assert.False(oPrinter.Print());
		Assert.Equal(cPrinter.PM_IDLE, oPrinter.Mode);
		Assert.Empty(Pages());
	}

	[Fact]
	public void PagesEndWhereTheServerSaysAndOnlyTheRangeIsPrinted()
	{
		// This document has three pages whose bodies never end the job, so PrintSetPage(4) ends
		// it.
		Document oDoc = new Document { nPages = 3, lBodyEnds = false };
		cPrinter oPrinter = NewPrinter(oDoc);
		oPrinter.PageNums = true;
		// With a range of 2 to 5, pages 2 and 3 print; the end of the range lies past the document
		// and is never reached.
		oPrinter.FromPage = 2;
		oPrinter.ToPage = 5;
		Assert.True(oPrinter.Print());
		Pump(() => oPrinter.Mode == cPrinter.PM_IDLE);
		Assert.Equal(new[] { "Page 2", "Page 3" }, Pages().Select(f => Records(f).cText));
		Assert.Equal(3, oPrinter.LastPageNumber);                               // no empty page after the last
	}

	[Fact]
	public void PapersAndMarginsInTheUnitsOfMeasure()
	{
		cPrinter oPrinter = NewPrinter(new Document());
		// UNIT_LOMETRIC counts tenths of a millimetre, so A4 is 2100 x 2970.
		oPrinter.UnitOfMeasure = cHDC.UNIT_LOMETRIC;
		Assert.Equal(2100, (int)Math.Round((double)oPrinter.PaperWidth));
		Assert.Equal(2970, (int)Math.Round((double)oPrinter.PaperLength));
		// Landscape swaps the width and the length.
		oPrinter.LandScape = true;
		Assert.Equal(2970, (int)Math.Round((double)oPrinter.PaperWidth));
		oPrinter.LandScape = false;
		oPrinter.PaperSize = 1;                                                 // Letter
		// Letter is 215.9 mm wide, which gives 2159.
		Assert.Equal(2159, (int)Math.Round((double)oPrinter.PaperWidth));
		oPrinter.UnitOfMeasure = cHDC.UNIT_TWIPS;
		Assert.Equal(12240, (int)Math.Round((double)oPrinter.PaperWidth));    // 8.5 inches
		// 1440 twips is one inch, or 25.4 mm. It reads back as 254 in LOMETRIC and as 300 pixels
		// at 300 dpi.
		oPrinter.LeftMargin = 1440;
		oPrinter.UnitOfMeasure = cHDC.UNIT_LOMETRIC;
		Assert.Equal(254, (int)Math.Round((double)oPrinter.LeftMargin));
		// Here the print area is the paper width minus the left margin alone.
		Assert.Equal(2159 - 254, (int)Math.Round((double)oPrinter.PrintAreaWidth));
		oPrinter.UnitOfMeasure = cHDC.UNIT_PIXEL;
		Assert.Equal(300, (int)Math.Round((double)oPrinter.LeftMargin));       // at the printer's 300 dpi
		__Array aPapers = oPrinter.GetPaperSizes();
		// GetPaperSizes returns one row per paper, with the paper's name in column 0.
		Assert.Contains(Enumerable.Range(0, (int)VulcanRTFuncs.Functions.ALen(aPapers)).Select(i => (string)((__Array)aPapers.__GetElement(i)).__GetElement(0)), n => n == "A4");
		// In pixels, one logical unit is one device dot; in twips, 1440 / 300 = 4.8 logical units
		// per dot, kept as 4.
		Assert.Equal(1, oPrinter.nLogPixelPerDevPixelX);
		oPrinter.UnitOfMeasure = cHDC.UNIT_TWIPS;
		Assert.Equal(4, oPrinter.nLogPixelPerDevPixelX);                        // 1440 twips over 300 dots
	}
}
