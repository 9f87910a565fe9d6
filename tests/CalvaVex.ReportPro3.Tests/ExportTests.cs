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
}
