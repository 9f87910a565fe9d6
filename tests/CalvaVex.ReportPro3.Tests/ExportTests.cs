using System;
using System.IO;
using System.Linq;
using System.Text;
using CalvaVex.Classmate;
using CalvaVex.ReportPro3;
using Vulcan;
using Vulcan.VO;
using Xunit;
using RT = VulcanRTFuncs.Functions;
using W = VeltaTro.Functions;

// A report of its own over a DBF table (a group per region, each group's total and the grand total) printed
// onto the stand-in printer, previewed, exported to RTF, text, HTML, PDF and a report archive, the archive opened
// in the archive viewer and printed from it; then the rules they rest on: page breaks and group totals, each
// exporter's handling of text, lines and rectangles, the archive's page order.
public unsafe class ExportTests : IDisposable
{
	readonly string cDir = Path.Combine(Path.GetTempPath(), "export-tests-" + Guid.NewGuid().ToString("N"));
	static bool lInit;

	public ExportTests()
	{
		Directory.CreateDirectory(cDir);
		Environment.SetEnvironmentVariable("WIN32STUB_PRINTER_DIR", cDir);
		if (!lInit)
		{
			lInit = true;
			WelnoRix.Functions.__n9f7b49565799606c48825301();
			CalvaVex_Classmate_Gui.Functions.cmGUIDLLInit();
			WelnoRix.Functions.ReportProInit();
		}
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("WIN32STUB_PRINTER_DIR", null);
		RT.DBCloseAll();            // the reports' tables (work area SALES)
		Directory.Delete(cDir, true);
	}

	static void Pump(Func<bool> lDone)
	{
		_winMSG sMsg;
		DateTime dEnd = DateTime.Now.AddSeconds(10);
		while (!lDone() && DateTime.Now < dEnd)
		{
			while (W.PeekMessage(&sMsg, null, 0, 0, 1))
			{
				W.TranslateMessage(&sMsg);
				W.DispatchMessage(&sMsg);
			}
			System.Threading.Thread.Sleep(10);
		}
	}

	// the text of the EMR_EXTTEXTOUTW records of an .emf file, '|' after each
	static string EmfText(byte[] b)
	{
		var sText = new StringBuilder();
		for (int nOff = 0; nOff + 8 <= b.Length;)
		{
			uint nType = BitConverter.ToUInt32(b, nOff), nSize = BitConverter.ToUInt32(b, nOff + 4);
			if (nType == 84)
			{
				int nChars = BitConverter.ToInt32(b, nOff + 44), nStart = BitConverter.ToInt32(b, nOff + 48);
				sText.Append(Encoding.Unicode.GetString(b, nOff + nStart, 2 * nChars)).Append('|');
			}
			if (nType == 14 || nSize < 8) break;
			nOff += (int)nSize;
		}
		return sText.ToString();
	}

	// the page contents of a PDF: its FlateDecode streams inflated
	static string PdfContents(byte[] b)
	{
		string cPdf = Encoding.GetEncoding(1252).GetString(b), cText = "";
		for (int nAt = cPdf.IndexOf("/FlateDecode"); nAt >= 0; nAt = cPdf.IndexOf("/FlateDecode", nAt + 1))
		{
			int nStart = cPdf.IndexOf("stream", nAt) + 6;
			nStart += cPdf[nStart] == '\r' ? 2 : 1;
			int nEnd = cPdf.IndexOf("endstream", nStart);
			try
			{
				using (var oIn = new System.IO.Compression.DeflateStream(new MemoryStream(b, nStart + 2, nEnd - nStart - 2), System.IO.Compression.CompressionMode.Decompress))
				using (var oOut = new MemoryStream())
				{
					oIn.CopyTo(oOut);
					cText += Encoding.GetEncoding(1252).GetString(oOut.ToArray());
				}
			}
			catch (InvalidDataException)
			{
			}
		}
		return cText;
	}

	static rpBand Band(rpSection oSection, int nType)
	{
		return Enumerable.Range(0, (int)RT.ALen(oSection.aBands)).Select(i => (rpBand)__Usual.ToObject(oSection.aBands[i])).First(b => b.nBandType == nType);
	}

	// a report with a text, a line and a rectangle in its title section
	rpReport SimpleReport()
	{
		var oReport = new rpReport(new __Usual[0]);
		oReport.cRptFile = Path.Combine(cDir, "Simple.rpt");
		var oTitle = new rpTitleSection(oReport, 7);
		RT.AAdd(oReport.aSections, oTitle);
		rpBand oBand = Band(oTitle, 500);
		var oText = new rpText(oBand, new cPoint(0, 0), new cDimension(4320, 400));
		oText.TextValue = "Sales & more";
		oBand.AddDrawObject(oText);
		oBand.AddDrawObject(new rpLine(oBand, new cPoint(0, 1000), new cDimension(4320, 0)));
		var oRect = new rpRectangle(oBand, new cPoint(0, 1200), new cDimension(1440, 720));
		oRect.SetBackground(0xC0C0C0u, -1);
		oBand.AddDrawObject(oRect);
		var oRound = new rpRectangle(oBand, new cPoint(2000, 1200), new cDimension(1440, 720));
		oRound.SetBorder(30, 0, 0u, 30, 0, 0u, 30, 0, 0u, 30, 0, 0u, true, 100, 100);
		oBand.AddDrawObject(oRound);
		return oReport;
	}

	string Export(rpReport oReport, string cClass, string cName)
	{
		string cFile = Path.Combine(cDir, cName);
		oReport.oPrinter.ExportFileName = cFile;
		oReport.oPrinter.PromptForFile = false;
		oReport.oPrinter.ExportFilterClass = new __Symbol(cClass);
		Assert.True(oReport.PrintExport());
		Pump(() => oReport.oPrinter.Mode == cPrinter.PM_IDLE && File.Exists(cFile));
		Assert.True(File.Exists(cFile), cName);
		return cFile;
	}

	[Fact]
	public void EachExporterWritesTextLinesAndRectangles()
	{
		rpReport oReport = SimpleReport();
		string cTxt = File.ReadAllText(Export(oReport, "RPEXPORTASCII", "simple.txt"));
		Assert.Contains("Sales & more", cTxt);
		string cRtf = File.ReadAllText(Export(oReport, "RPEXPORTRTF", "simple.rtf"));
		Assert.StartsWith("{\\rtf1", cRtf);
		Assert.Contains("Sales & more", cRtf);
		Assert.Contains("{\\sv 20}", cRtf);         // the line
		Assert.Contains("{\\sp {\\sn lineWidth}{\\sv 19050}}", cRtf);  // the rounded rectangle's 30-twip pen (635 EMU a twip)
		Assert.Contains("\\dproundr\\dplinecob0\\dplinecog0\\dplinecor0\\dplinesolid\\dplinew30", cRtf);
		string cHtml = File.ReadAllText(Export(oReport, "RPEXPORTHTML", "simple.html"));
		Assert.Contains(">Sales &amp; more</text>", cHtml);
		Assert.Contains("<line ", cHtml);
		Assert.Contains("fill=\"#c0c0c0\"", cHtml);
		string cRpa = Export(oReport, "RPEXPORTRPA", "simple.rpa");
		Assert.True(WelnoRix.Functions.ValidReportArchiveFile(cRpa, false));
		byte[] aPdf = File.ReadAllBytes(Export(oReport, "RPEXPORTPDF", "simple.pdf"));
		Assert.Equal("%PDF", Encoding.ASCII.GetString(aPdf, 0, 4));
		string cPdf = PdfContents(aPdf);
		Assert.Contains("(Sales & more) Tj", cPdf);
		Assert.Contains(" l\nS", cPdf);             // the lines
		Assert.Contains(" re\nf", cPdf);            // the rectangle's fill
		oReport.Close();
	}

	class AsciiRows : rpExportASCII
	{
		public string cOut = "";
		public override bool WriteStream(string cStream) { cOut += cStream; return true; }
	}

	[Fact]
	public void TheTextExportPlacesEachTextByItsAlignment()
	{
		// a row of texts in twips (85 a column): left at 850, right-aligned ending at 4250, centred on 5950
		var oAscii = new AsciiRows();
		oAscii.WriteRow(new __Array(new __Array(850, 0, 1700, 0, "ab"), new __Array(2000, 0, 4250, 2, "cd"), new __Array(5100, 0, 6800, 1, "ef")));
		Assert.Equal("          ab                                    cd                   ef\r\n", oAscii.cOut);
	}

	// sales.dbf: 30 records over three regions (10 each), quantities 1..30
	string Table()
	{
		string cTable = Path.Combine(cDir, "sales.dbf");
		Assert.True(RT.DBCreate(cTable, new __Array(new __Array("REGION", "C", 8, 0), new __Array("ITEM", "C", 10, 0), new __Array("QTY", "N", 5, 0)), "DBFCDX"));
		Assert.True(RT.DBUseArea(true, "DBFCDX", cTable, "SALES", false, false));
		string[] aRegions = { "East", "North", "West" };
		for (int i = 1; i <= 30; i++)
		{
			RT.DBAppend();
			RT.VODBFieldPut(1u, aRegions[(i - 1) / 10]);
			RT.VODBFieldPut(2u, "Item" + i.ToString("00"));
			RT.VODBFieldPut(3u, i);
		}
		RT.DBCloseArea();
		return cTable;
	}

	static rpField Field(rpBand oBand, string cExp, int nLeft, int nTop)
	{
		var oField = new rpField(oBand, new cPoint(nLeft, nTop), new cDimension(1440, 240));
		oField.SetFieldSpecs(cExp, __Usual._NIL, false, 0u, "", false, true);
		oBand.AddDrawObject(oField);
		return oField;
	}

	// a variable of the section that starts at 0 and adds each record's quantity
	static rpVariable Total(rpSection oSection, string cName)
	{
		var oTotal = new rpVariable(oSection.nID);
		oTotal.cName = cName;
		RT.AAdd(oSection.aVars, oTotal);
		oTotal.cIniExp = "0";
		oTotal.cUpdateExp = cName + " + Sales.Qty";
		oTotal.bIniBlk = oSection.ExpBlk(null, 0, null, 0, oTotal.cIniExp);
		oTotal.bUpdateBlk = oSection.ExpBlk(null, 0, null, 0, oTotal.cUpdateExp);
		return oTotal;
	}

	// the report: a section over sales.dbf grouped by region; the body shows each item and quantity, the group's
	// footer the region's total (a variable reset with the group)
	rpReport SalesReport()
	{
		string cTable = Table();
		var oReport = new rpReport(new __Usual[0]);
		oReport.cRptFile = Path.Combine(cDir, "Sales.rpt");
		var oSection = new rpSection(new __Usual[] { oReport, 1 });
		RT.AAdd(oReport.aSections, oSection);
		var oDS = new rpDataSource(oSection, "");
		oSection.oDataSource = oDS;
		var oTable = new rpRDDTable(oDS, "DBFCDX", "", __Usual._NIL);
		Assert.True(oTable.SelectSource(null, "DBFCDX", cTable, "", new __Array()));
		oDS.oPrimary = oTable;
		oDS.RebuildTableList();
		var oGroup = new rpGroup();
		oGroup.cName = "Region";
		oGroup.cExp = "Sales.Region";
		RT.AAdd(oSection.aGroups, oGroup);
		// the group's header and footer bands where ConfigureGrouping puts them (it also sizes a designer's scroll bar)
		var aBands = Enumerable.Range(0, (int)RT.ALen(oSection.aBands)).Select(i => (rpBand)__Usual.ToObject(oSection.aBands[i])).ToList();
		aBands.Insert(aBands.FindIndex(b => b.nBandType == 500), new rpBand(new __Usual[] { oSection, 0u, "Group Header Region", 0 }));
		aBands.Insert(aBands.FindIndex(b => b.nBandType == 500) + 1, new rpBand(new __Usual[] { oSection, 1000u, "Group Footer Region", 0 }));
		oSection.aBands = new __Array(aBands.Select(b => __Usual.op_Implicit((object)b)).ToArray());
		oSection.CalcBandPosition();
		Field(Band(oSection, 0), "Sales.Region", 0, 0);
		// the region's total: starts at 0 with each region
		Total(oSection, "REGIONTOTAL").symResetAt = RT.String2Symbol("_Region");
		Field(Band(oSection, 1000), "REGIONTOTAL", 2000, 0);
		Field(Band(oSection, 500), "Sales.Item", 0, 0);
		Field(Band(oSection, 500), "Sales.Qty", 2000, 0);
		return oReport;
	}

	delegate void TimerProc(void* hWnd, uint uMsg, UIntPtr nID, uint nTime);

	static string[] Pages(string cDir)
	{
		return Directory.GetFiles(cDir, "*.emf").OrderBy(f => f.Length).ThenBy(f => f).Select(f => EmfText(File.ReadAllBytes(f))).ToArray();
	}

	[Fact]
	public void ARunReportPrintsItsRecordsOnPagesWithTheirGroups()
	{
		rpReport oReport = SalesReport();
		Assert.True(oReport.Print());
		Pump(() => oReport.oPrinter.Mode == cPrinter.PM_IDLE);
		string[] aPages = Pages(cDir);
		Assert.Equal(2, aPages.Length);                                         // the body bands go on to a second page
		__Usual uTotal = __Usual._NIL;
		Assert.True(((rpSection)__Usual.ToObject(oReport.aSections[0])).GetVariableValue("RegionTotal", ref uTotal));
		Assert.Equal(255, (int)uTotal);                                         // the last region's
		Assert.StartsWith("East    |Item01    |1|Item02    |2|", aPages[0]);
		string cAll = string.Join("", aPages);
		// every record once, in order, a group's header before its first record and its total after its last
		Assert.Equal(string.Join("", Enumerable.Range(1, 30).Select(i => (i == 1 ? "East    |" : i == 11 ? "North   |" : i == 21 ? "West    |" : "")
			+ "Item" + i.ToString("00") + "    |" + i + "|" + (i == 10 ? "55|" : i == 20 ? "155|" : i == 30 ? "255|" : ""))), cAll);
		oReport.Close();
	}

	[Fact]
	public void ThePreviewPagesThroughTheReportAndZooms()
	{
		// the report in a report window of the designer's shell: File > Print Preview, then the preview's Page menu
		// and File > Close, each clicked on the frame's menu bar
		rpReport oReport = SalesReport();
		// the grand total in the summary band: reset with the report, which the designer does again after Preview()
		var oSection = (rpSection)__Usual.ToObject(oReport.aSections[0]);
		Total(oSection, "ALLTOTAL");
		Field(Band(oSection, 1002), "ALLTOTAL", 2000, 0);
		string cRpt = oReport.cRptFile;
		Assert.True(oReport.WriteRpt2File(cRpt));
		oReport.Close();
		var oShell = new rpBaseMDIShell();
		Assert.True(oShell.OpenReportFile(cRpt, ""));
		var oDesigner = (rpDesigner)oShell.GetActiveMDIChild();
		Action<uint> fMenu = nID => W.SendMessage(oShell.Handle(), 0x0111 /* WM_COMMAND */, nID, 0);
		fMenu(10016);
		var oPreview = (rpPrintPreviewMDIChild)oShell.GetActiveMDIChild();
		Assert.True(W.GetMenu(oShell.Handle()) == oPreview.Menu.Handle());
		var oControl = (cPreviewControl)typeof(rpPrintPreviewMDIChild).BaseType.GetField("oPreviewControl", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(oPreview);
		Pump(() => oControl.FirstPageNo == 1);
		Assert.Equal(1, oControl.FirstPageNo);
		fMenu(10018);                                                           // Next Page
		Pump(() => oControl.FirstPageNo == 2);
		Assert.Equal(2, oControl.FirstPageNo);
		fMenu(10017);                                                           // Previous Page
		Assert.Equal(1, oControl.FirstPageNo);
		fMenu(10019);                                                           // Last Page
		Pump(() => oControl.FirstPageNo == 2);
		Assert.Equal(2, oControl.FirstPageNo);
		fMenu(10016);                                                           // First Page
		Assert.Equal(1, oControl.FirstPageNo);
		var aPages = (System.Collections.Generic.List<cPreviewPage>)typeof(cPreviewControl).GetField("aPages", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(oControl);
		uint nZoom = aPages[0].ZoomMode;
		Assert.True(aPages[0].ZoomIn(true));
		Assert.Equal(nZoom + 1, aPages[0].ZoomMode);
		fMenu(10001);                                                           // File > Print: the pages previewed
		Pump(() => oDesigner.Printer.Mode == cPrinter.PM_PREVIEW && Directory.GetFiles(cDir, "*.emf").Length == 2);
		Assert.EndsWith("Item30    |30|255|465|", Pages(cDir)[1]);                // the total of all 30 records
		fMenu(10108);                                                           // File > Close
		Assert.False(W.IsWindow(oPreview.Handle()));
		Assert.Equal(cPrinter.PM_IDLE, oDesigner.Printer.Mode);
		Assert.True(W.GetMenu(oShell.Handle()) == oDesigner.Menu.Handle());
		oShell.EndWindow();
		_winMSG sQuit;
		W.PeekMessage(&sQuit, null, 0x0012, 0x0012, 1);                        // the WM_QUIT of the shell's end
	}

	[Fact]
	public void TheReportExportsToEachFormatAndItsArchiveOpensInTheViewerAndRpa2Pdf()
	{
		rpReport oReport = SalesReport();
		foreach (string cName in new[] { "sales.txt", "sales.rtf", "sales.html" })
		{
			string cText = File.ReadAllText(Export(oReport, "RPEXPORT" + (cName.EndsWith("txt") ? "ASCII" : Path.GetExtension(cName).Substring(1).ToUpper()), cName));
			Assert.True(cText.Contains("Item01") && cText.Contains("West") && cText.Contains("Item30") && cText.Contains("255"), cName);
		}
		string cPdf = PdfContents(File.ReadAllBytes(Export(oReport, "RPEXPORTPDF", "sales.pdf")));
		Assert.Contains("(Item01    ) Tj", cPdf);
		Assert.Contains("(Item30    ) Tj", cPdf);
		string cRpa = Export(oReport, "RPEXPORTRPA", "sales.rpa");
		oReport.Close();

		// the archive: its pages in their order
		Assert.True(rpExportRPA.ReadPage(cRpa, 3, null) == null);
		void* hPage = rpExportRPA.ReadPage(cRpa, 2, null);
		byte[] aPage = new byte[W.GetEnhMetaFileBits(hPage, 0, null)];
		fixed (byte* p = aPage)
		{
			W.GetEnhMetaFileBits(hPage, (uint)aPage.Length, p);
		}
		W.DeleteEnhMetaFile(hPage);
		Assert.EndsWith("Item30    |30|255|", EmfText(aPage));

		// the designer's shell opens it in the archive viewer, which pages through it
		var oShell = new rpBaseMDIShell();
		Assert.True(oShell.OpenReportArchive(cRpa));
		var oViewer = (rpArchiveViewerMDIChild)oShell.GetActiveMDIChild();
		var oControl = (rpArchiveViewerControl)typeof(rpArchiveViewerMDIChild).GetField("oViewerControl", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(oViewer);
		var aViewPages = (__Array)typeof(rpArchiveViewerControl).GetField("aPages", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(oControl);
		Func<int> nShown = () => ((rpAViewerPage)__Usual.ToObject(aViewPages[0])).nPageNo;
		Assert.Equal(2, oControl.LastPageNo);
		Assert.Equal(1, nShown());
		oControl.OnToolbarNextPage();
		Assert.Equal(2, nShown());
		oControl.OnToolbarNextPage();
		Assert.Equal(2, nShown());                                                   // no page after the last
		oControl.OnToolbarFirstPage();
		Assert.Equal(1, nShown());
		oControl.OnToolbarLastPage();
		Assert.Equal(2, nShown());
		// the archive's pages to the printer, as the viewer's Print does once its print dialog is answered
		var oServer = new rpAPrintServer();
		oControl.Printer.PrintServer = oServer;
		Assert.True(oServer.InitParams(oControl, oControl.Printer, "Sales"));
		Assert.True(oControl.Printer.Print());
		Pump(() => oControl.Printer.Mode == cPrinter.PM_IDLE && Directory.GetFiles(cDir, "*.emf").Length == 2);
		string[] aPrinted = Pages(cDir);
		Assert.Equal(2, aPrinted.Length);
		Assert.StartsWith("East    |Item01    |1|", aPrinted[0]);
		Assert.EndsWith("Item30    |30|255|", aPrinted[1]);
		oViewer.EndWindow();
		oShell.Destroy();

		// Rpa2Pdf's viewer (no switches): its dialog opens on the archive chosen in the open dialog
		Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", cRpa);
		var oDlg = new RPADialog();
		int nDlgPages = -1;
		TimerProc fTimer = (h, m, id, t) =>
		{
			var oDlgViewer = (rpArchiveViewerControl)typeof(RPADialog).GetField("oViewerControl", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(oDlg);
			if (oDlgViewer != null && nDlgPages < 0)
			{
				nDlgPages = oDlgViewer.LastPageNo;
				oDlg.EndDialog(0);
			}
		};
		UIntPtr nTimer = W.SetTimer(null, UIntPtr.Zero, 50, (void*)System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(fTimer));
		oDlg.InitParams("");
		W.KillTimer(null, nTimer);
		GC.KeepAlive(fTimer);
		Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", null);
		Assert.Equal(2, nDlgPages);

		// Rpa2Pdf: the archive to a PDF without a window, logged
		string cExe = Path.Combine(Path.GetDirectoryName(typeof(ExportTests).Assembly.Location), "Rpa2Pdf.exe");
		string cOut = Path.Combine(cDir, "rpa2pdf.pdf");
		var oRun = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", "\"" + cExe + "\" -RPA:" + cRpa + " -PDF:" + cOut) { UseShellExecute = false });
		Assert.True(oRun.WaitForExit(60000));
		Assert.Contains("(Item30    ) Tj", PdfContents(File.ReadAllBytes(cOut)));
		Assert.Contains("RPA loaded", File.ReadAllText(Path.Combine(Path.GetDirectoryName(cExe), "Rpa2Pdf.log")));
	}
}
