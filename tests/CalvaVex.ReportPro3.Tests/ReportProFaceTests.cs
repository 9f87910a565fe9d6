using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using CalvaVex.Classmate;
using ValleVan.Tools.Report;
using Vulcan.VO;
using Xunit;
using W = VeltaTro.Functions;

// ValleVan.Tools.Report, the face that host programs use: a host creates ReportPro through ValleVan.Tools.Wrapper's
// ClassFactory (as its COM callers do), parents it to a window of its own, loads a report of its own (.rptx) over a
// DBF table, reads and changes the report's, section's and table's attributes, sets a variable of each type, prints
// to the stand-in printer, previews, exports, writes a PDF, sets the printer's paper, orientation and copies, and
// meets a report file that doesn't exist; then the attribute rules they rest on.
public unsafe class ReportProFaceTests : IDisposable
{
	readonly string cDir = Path.Combine(Path.GetTempPath(), "face-tests-" + Guid.NewGuid().ToString("N"));
	readonly string cPages;

	// the report: the five variables in the page header, each person's name and age in the body
	const string cReport = @"<?xml version=""1.0"" encoding=""utf-8""?>
<Report Version=""3.6"">
  <Title>People</Title>
  <Sections>
    <Section ClassName=""rpSection"" Margin-Left=""720"" Margin-Top=""720"" Margin-Right=""720"" Margin-Bottom=""720"" PaperSize=""9"" PaperLength=""16838"" PaperWidth=""11906"">
      <DataSource ClassName=""rpDataSource"">
        <Table ClassName=""rpRDDTable"" Driver=""DBFCDX"" Table=""people.dbf"" AbsName=""People"" OrgName=""people"" />
      </DataSource>
      <Bands>
        <Band BandType=""-1"" BandHeight=""720""><Items>
          <Field ClassName=""rpField"" ObjType=""2"" Left=""0"" Top=""0"" Width=""1440"" Height=""300""><Expression>Who</Expression></Field>
          <Field ClassName=""rpField"" ObjType=""2"" Left=""1440"" Top=""0"" Width=""1440"" Height=""300""><Expression>Count</Expression></Field>
          <Field ClassName=""rpField"" ObjType=""2"" Left=""2880"" Top=""0"" Width=""1440"" Height=""300""><Expression>Rate</Expression></Field>
          <Field ClassName=""rpField"" ObjType=""2"" Left=""4320"" Top=""0"" Width=""1440"" Height=""300""><Expression>Day</Expression></Field>
          <Field ClassName=""rpField"" ObjType=""2"" Left=""5760"" Top=""0"" Width=""1440"" Height=""300""><Expression>Paid</Expression></Field>
        </Items></Band>
        <Band BandType=""500"" BandHeight=""300""><Items>
          <Field ClassName=""rpField"" ObjType=""2"" Left=""0"" Top=""0"" Width=""1440"" Height=""300""><Expression>People.Name</Expression></Field>
          <Field ClassName=""rpField"" ObjType=""2"" Left=""1440"" Top=""0"" Width=""1440"" Height=""300""><Expression>People.Age</Expression></Field>
        </Items></Band>
      </Bands>
      <Variables>
        <Variable Name=""Who""><IniExp>""""</IniExp></Variable>
        <Variable Name=""Count""><IniExp>0</IniExp></Variable>
        <Variable Name=""Rate""><IniExp>0.0</IniExp></Variable>
        <Variable Name=""Day""><IniExp>Today()</IniExp></Variable>
        <Variable Name=""Paid""><IniExp>.F.</IniExp></Variable>
      </Variables>
    </Section>
  </Sections>
</Report>";

	public ReportProFaceTests()
	{
		Directory.CreateDirectory(cPages = Path.Combine(cDir, "pages"));
		Environment.SetEnvironmentVariable("WIN32STUB_PRINTER_DIR", cPages);
		string cTable = Path.Combine(cDir, "people.dbf");
		Assert.True(VulcanRTFuncs.Functions.DBCreate(cTable, new Vulcan.__Array(new Vulcan.__Array("NAME", "C", 10, 0), new Vulcan.__Array("AGE", "N", 3, 0)), "DBFCDX"));
		Assert.True(VulcanRTFuncs.Functions.DBUseArea(true, "DBFCDX", cTable));
		foreach (var (cName, nAge) in new[] { ("Bob", 31), ("Eve", 27), ("Max", 45) })
		{
			VulcanRTFuncs.Functions.DBAppend();
			VulcanRTFuncs.Functions.VODBFieldPut(1u, cName);
			VulcanRTFuncs.Functions.VODBFieldPut(2u, nAge);
		}
		VulcanRTFuncs.Functions.DBCloseArea();
		File.WriteAllText(Path.Combine(cDir, "people.rptx"), cReport);
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("WIN32STUB_PRINTER_DIR", null);
		Directory.Delete(cDir, true);
	}

	// the host program: the report library loaded and ReportPro made by the class factory, the host's own window
	ReportPro hReportPro;
	IntPtr hHost;

	ReportPro Host()
	{
		var oFactory = ValleVan.Tools.Wrapper.ClassFactory.GetInst();
		Assert.True(oFactory.LoadAssembly(typeof(ValleVan.Tools.Report.ReportPro).Assembly.Location));
		hReportPro = (ReportPro)oFactory.GetClassByName0("ValleVan.Tools.Report.ReportPro");
		Assert.NotNull(hReportPro);
		IntPtr pClass = Marshal.StringToHGlobalAnsi("STATIC");
		hHost = (IntPtr)W.CreateWindowEx(0u, pClass, pClass, 0x10000000u, 0, 0, 600, 400, null, null, null, null);
		Marshal.FreeHGlobal(pClass);
		Assert.NotEqual(IntPtr.Zero, hHost);
		return hReportPro;
	}

	ReportPro Loaded()
	{
		ReportPro oRp = Host();
		Assert.True(oRp.LoadReport(hHost.ToInt32(), Path.Combine(cDir, "people.rptx"), ""));
		oRp.SetParent((uint)hHost.ToInt32());
		Assert.True(oRp.SetVariableValue_String(1u, "Who", "Ann"));
		Assert.True(oRp.SetVariableValue_Int(1u, "Count", 42));
		Assert.True(oRp.SetVariableValue_Float(1u, "Rate", 1.5f));
		Assert.True(oRp.SetVariableValue_Date(1u, "Day", new DateTime(2026, 12, 18)));
		Assert.True(oRp.SetVariableValue_Logic(1u, "paid", true));
		return oRp;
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

	string[] Pages()
	{
		return Directory.GetFiles(cPages, "*.emf").OrderBy(f => f).ToArray();
	}

	// the text of the EMR_EXTTEXTOUTW records of an .emf file, '|' after each
	static string EmfText(string cFile)
	{
		byte[] b = File.ReadAllBytes(cFile);
		var sText = new StringBuilder();
		for (int nOff = 0; nOff + 8 <= b.Length;)
		{
			uint nType = BitConverter.ToUInt32(b, nOff), nSize = BitConverter.ToUInt32(b, nOff + 4);
			if (nType == 84)
			{
				int nChars = BitConverter.ToInt32(b, nOff + 44), nStart = BitConverter.ToInt32(b, nOff + 48);
				sText.Append(Encoding.Unicode.GetString(b, nOff + nStart, 2 * nChars).TrimEnd()).Append('|');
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
			try
			{
				using (var oIn = new System.IO.Compression.DeflateStream(new MemoryStream(b, nStart + 2, cPdf.IndexOf("endstream", nStart) - nStart - 2), System.IO.Compression.CompressionMode.Decompress))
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

	[Fact]
	public void AHostLoadsAReportChangesItsAttributesAndPrintsItsVariablesAndTable()
	{
		ReportPro oRp = Loaded();
		string cValue = "";
		int nValue = 0;
		Assert.True(oRp.GetReportStringAttribute(10003u, ref cValue));                    // the title
		Assert.Equal("People", cValue);
		Assert.True(oRp.SetReportTitle("Staff"));
		Assert.Equal("Staff", oRp.GetReportTitle());
		Assert.True(oRp.SetReportStringAttribute(11015u, "People preview"));              // the preview's caption
		Assert.True(oRp.GetReportStringAttribute(11015u, ref cValue));
		Assert.Equal("People preview", cValue);
		Assert.True(oRp.GetSectionStringAttribute(1u, 12014u, ref cValue));               // the section's table
		Assert.Equal("People", cValue);
		Assert.True(oRp.GetSectionIntAttribute(1u, 12012u, ref nValue));                  // its variables
		Assert.Equal(5, nValue);
		Assert.True(oRp.SetSectionStringAttribute(1u, 12001u, "People.Age > 30"));         // its filter
		Assert.True(oRp.GetTableStringAttribute(1u, "people", 1001u, ref cValue));        // the table's driver
		Assert.Equal("DBFCDX", cValue);
		Assert.True(oRp.SetTableStringAttribute(1u, "people", 1002u, "NAME <> 'Max'"));     // the table's filter (in its work area)
		Assert.True(oRp.GetTableStringAttribute(1u, "people", 1002u, ref cValue));
		Assert.Equal("NAME <> 'Max'", cValue);

		Assert.True(oRp.Print());
		Pump(() => Pages().Length > 0 && oRp.Printer.Printed);
		Assert.Equal(new[] { "Ann|42|1.50|12/18/26|.T.|Bob|31|" }, Pages().Select(EmfText));
		oRp.Close();
	}

	[Fact]
	public void AHostPreviewsExportsAndWritesAPdf()
	{
		ReportPro oRp = Loaded();
		Assert.True(oRp.Preview());
		cPrintPreviewDialog oPreview = null;
		for (void* hTop = W.GetWindow((void*)hHost, 0u); hTop != null && oPreview == null; hTop = W.GetWindow(hTop, 2u))
		{
			oPreview = CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)hTop) as cPrintPreviewDialog;
		}
		Assert.NotNull(oPreview);
		var oControl = (cPreviewControl)CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)W.GetDlgItem(oPreview.Handle(), 1000));
		Pump(() => oControl.FirstPageNo == 1);                                   // page 1 comes from the message loop
		Assert.Equal(1, oControl.FirstPageNo);
		Assert.Empty(Pages());                                                             // a preview prints nothing
		W.SendMessage(oPreview.Handle(), 0x0010 /* WM_CLOSE */, 0, 0);                      // the user closes it

		string cText = Path.Combine(cDir, "people.txt"), cPdf = Path.Combine(cDir, "people.pdf");
		Printer oPrinter = oRp.Printer;
		oPrinter.ExportFileName = cText;
		oPrinter.PromptForFile = false;
		oPrinter.ExportFilterClass = "RPEXPORTASCII";
		Assert.True(oRp.PrintExport());
		Pump(() => File.Exists(cText));
		string[] aLines = File.ReadAllLines(cText).Where(c => c.Trim() != "").Select(c => string.Join(" ", c.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))).ToArray();
		Assert.Equal(new[] { "Ann 42 1.50 12/18/26 .T.", "Bob 31", "Eve 27", "Max 45" }, aLines);

		Assert.True(oRp.Print2PDF(cPdf));
		Pump(() => File.Exists(cPdf) && new FileInfo(cPdf).Length > 0);
		string cPdfText = PdfContents(File.ReadAllBytes(cPdf));
		Assert.Contains("(Ann) Tj", cPdfText);
		Assert.Contains("(Eve", cPdfText);
		oRp.Close();
	}

	// an export file that can't be written (its folder doesn't exist) is asked for, as if the host had asked
	[Fact]
	public void AnExportIntoAMissingFolderAsksForTheFile()
	{
		ReportPro oRp = Loaded();
		string cChosen = Path.Combine(cDir, "chosen.txt");
		oRp.Printer.ExportFileName = Path.Combine(cDir, "missing", "people.txt");
		oRp.Printer.PromptForFile = false;
		oRp.Printer.ExportFilterClass = "RPEXPORTASCII";
		Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", cChosen);
		try
		{
			Assert.True(oRp.PrintExport());
			Pump(() => File.Exists(cChosen));
			Assert.Contains("Eve", File.ReadAllText(cChosen));
		}
		finally
		{
			Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", null);
			oRp.Close();
		}
	}

	[Fact]
	public void APrintUsesThePrinterSettingsTheHostSets()
	{
		ReportPro oRp = Loaded();
		Printer oPrinter = oRp.Printer;
		Assert.Equal("Stand-in Printer", oPrinter.PrinterName);
		Assert.Equal(9, oPrinter.PaperSize);
		Assert.False(oPrinter.LandScape);
		Assert.Equal("1480;2100", oPrinter.GetPaperSize(11));    // A5 in 1/10 mm, as the printer reports its papers
		oPrinter.PaperSize = 11;
		oPrinter.LandScape = true;
		oPrinter.Copies = 2;
		Assert.True(oRp.UpdateSectionPaperSize(1));               // the report's sections take the printer's paper
		int nPaper = 0;
		Assert.True(oRp.GetSectionIntAttribute(1u, 12006u, ref nPaper));
		Assert.Equal(11, nPaper);

		Assert.True(oRp.Print());
		Pump(() => Pages().Length > 0 && oRp.Printer.Printed);
		byte[] b = File.ReadAllBytes(Pages().Single());
		int nWidthMM = BitConverter.ToInt32(b, 80), nHeightMM = BitConverter.ToInt32(b, 84);   // the page's szlMillimeters
		Assert.InRange(nWidthMM, 190, 210);                       // A5 across: 210 x 148 mm less the unprintable edge
		Assert.InRange(nHeightMM, 130, 148);
		byte[] aDevMode = Convert.FromBase64String(oRp.Printer.B64DevMode);
		Assert.Equal(2, BitConverter.ToInt16(aDevMode, 54));      // dmCopies
		Assert.Equal(2, BitConverter.ToInt16(aDevMode, 44));      // dmOrientation: landscape

		// the print and printer-setup dialogs answer as a user who cancels; asked for the default printer, it answers
		Assert.False(oRp.ShowPrintDlg(0));
		Assert.False(oRp.ShowPrinterSetupDlg(1));
		Assert.Equal(11, oRp.Printer.PaperSize);
		Assert.True(oRp.Printer.SetPrinter2Default());
		Assert.Equal("Stand-in Printer", oRp.Printer.PrinterName);
		oRp.Close();
	}

	[Fact]
	public void AReportFileThatDoesNotExistIsNotLoaded()
	{
		ReportPro oRp = Host();
		Assert.False(oRp.LoadReport(hHost.ToInt32(), Path.Combine(cDir, "none.rpt"), ""));
		Assert.False(oRp.IsValid());
		Assert.False(oRp.Print());
		oRp.Close();
	}

	// the section's attributes: landscape swaps the paper's sides (once), an unknown paper or section is refused
	[Fact]
	public void SectionPaperAttributesFollowTheOrientation()
	{
		ReportPro oRp = Loaded();
		int nWidth = 0, nHeight = 0;
		string cLandscape = "";
		Assert.True(oRp.SetSectionStringAttribute(1u, 12002u, "Y"));
		Assert.True(oRp.SetSectionStringAttribute(1u, 12002u, "Y"));
		Assert.True(oRp.GetSectionIntAttribute(1u, 12007u, ref nWidth));
		Assert.True(oRp.GetSectionIntAttribute(1u, 12005u, ref nHeight));
		Assert.Equal(new[] { 16838, 11906 }, new[] { nWidth, nHeight });    // A4 across
		Assert.True(oRp.GetSectionStringAttribute(1u, 12002u, ref cLandscape));
		Assert.Equal("Y", cLandscape);
		Assert.False(oRp.SetSectionIntAttribute(1u, 12006u, 4711));          // a paper the printer doesn't have
		Assert.False(oRp.GetSectionIntAttribute(2u, 12006u, ref nWidth));    // no second section
		oRp.Close();
	}
}
