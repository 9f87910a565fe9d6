/*
 * Builds one report in code, saves it through the writer that the file's extension selects, loads
 * it into a fresh rpReport and compares the two by their Describe text, so any difference shows up
 * as a single string mismatch. NewReport gives each object a different position and print-when
 * expression, so an object that comes back in the wrong place, order or kind changes the text. The
 * second test writes real report files with both writers next to hand-made files, and checks which
 * ones the validity checks accept.
 */
using System;
using System.IO;
using System.Linq;
using CalvaVex.Classmate;
using CalvaVex.ReportPro3;
using Vulcan;
using Xunit;
using RT = VulcanRTFuncs.Functions;

// A report written by rpReport's own writers (.rpt through rpFileIO, .rptx as XML) and read back by its
// readers: the report's settings, its sections, bands and each kind of drawn object come back as they were
// saved; then the check that decides whether a file is a report the designer opens.
public class ReportFileTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "rpt" + Guid.NewGuid().ToString("N"));
	static bool lInit;

	public ReportFileTests()
	{
		Directory.CreateDirectory(dir);
		// The static flag makes the three initialisers run only once per test process, not once
		// per test instance; every test depends on them having run before any report object is
		// created.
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
		Directory.Delete(dir, true);
	}

	// the object kinds that need neither a data source nor the chart engine (CreateRpDrawObject's numbers)
	static readonly int[] aKinds = { 1, 2, 3, 4, 5, 6, 8 };

	static rpReport NewReport()
	{
		var oReport = new rpReport(new __Usual[0]);
		oReport.cReportTitle = "Sales";
		oReport.cReportComments = "by region";
		oReport.lSnapOn = true;
		oReport.nHGrid = 720;
		oReport.oPrinter.Copies = 3;       // the printer's settings are saved with the report
		oReport.oPrinter.LandScape = true;
		// NewReport builds exactly one section, and the line count check in the round-trip test
		// relies on that.
		var oSection = new rpSection(new __Usual[] { oReport, 1 });
		RT.AAdd(oReport.aSections, oSection);
		var oGroup = new rpGroup();
		oGroup.cName = "Region";
		oGroup.cExp = "Upper(Region)";
		RT.AAdd(oSection.aGroups, oGroup);
		rpBand oBand = Body(oSection);
		int nLeft = 0;
		// Objects are placed left to right, 720 apart: the first kind at Left 0, the second at
		// 720, up to 4320 for the seventh. Their top, width and height are the same for all of
		// them.
		foreach (int nKind in aKinds)
		{
			var oObj = (rpRectangle)WelnoRix.Functions.CreateRpDrawObject(nKind, oBand, new cPoint(nLeft, 90), new cDimension(600, 300), null);
			// Each object gets a different expression ("PgNo() > 1" up to "PgNo() > 8"), so an
			// object saved or read back with another one's data changes its line in Describe.
			oObj.PrintWhenExp = "PgNo() > " + nKind;
			if (oObj is rpField oField)
			{
				oField.SetFieldSpecs("Upper('total')", __Usual._NIL, false, 2u, "@!", true, false);
			}
			else if (oObj is rpText oText)
			{
				oText.TextValue = "Region";
			}
			else if (oObj is rpFixedField oFixed)
			{
				oFixed.TextValue = "Fixed";
			}
			oBand.AddDrawObject(oObj);
			nLeft += 720;
		}
		return oReport;
	}

	static rpBand Body(rpSection oSection)
	{
		// Takes the second band when the section has more than one, else the only band.
		return RT.ALen(oSection.aBands) > 1 ? (rpBand)__Usual.ToObject(oSection.aBands[1]) : (rpBand)__Usual.ToObject(oSection.aBands[0]);
	}

	static System.Collections.Generic.IEnumerable<T> Items<T>(__Array a)
	{
		return Enumerable.Range(0, (int)RT.ALen(a)).Select(i => (T)__Usual.ToObject(a[i]));
	}

	static string Describe(rpReport oReport)
	{
		var aLines = new System.Collections.Generic.List<string>();
		// One line holds the report's and printer's settings; then each section gets a line with
		// its band count and its groups, followed by one line for each object in its bands.
		aLines.Add(string.Join("|", oReport.cReportTitle, oReport.cReportComments, oReport.lSnapOn, oReport.lGridOn, oReport.nHGrid,
			oReport.oPrinter.Copies, oReport.oPrinter.LandScape));
		foreach (rpSection oSection in Items<rpSection>(oReport.aSections))
		{
			aLines.Add(oSection.GetType().Name + " bands " + RT.ALen(oSection.aBands) + " groups "
				+ string.Join(",", Items<rpGroup>(oSection.aGroups).Select(g => g.cName + "=" + g.cExp)));
			foreach (rpBand oBand in Items<rpBand>(oSection.aBands))
			{
				foreach (rpRectangle oObj in Items<rpRectangle>(oBand.aObjList))
				{
					string cExtra = oObj is rpField f ? f.Expression + "/" + f.Picture + "/" + f.TextAlignment + "/" + f.VertShrink + "/" + f.PrintDups
						: oObj is rpText t ? t.TextValue : oObj is rpFixedField x ? x.TextValue : "";
					aLines.Add(string.Join(" ", oObj.ObjType, oObj.GetType().Name, oObj.Left, oObj.Top, oObj.Width, oObj.Height, oObj.PrintWhenExp, cExtra));
				}
			}
		}
		return string.Join("\n", aLines);
	}

	[Theory]
	[InlineData("sales.rpt")]
	[InlineData("sales.rptx")]
	public void AReportComesBackAsItWasSavedWithEachKindOfObject(string cName)
	{
		string cFile = Path.Combine(dir, cName);
		rpReport oSaved = NewReport();
		string cSaved = Describe(oSaved);
		// A name ending in "x" picks the XML writer; any other name picks the .rpt writer.
		Assert.True(cName.EndsWith("x") ? oSaved.WriteRpt2Xml(cFile) : oSaved.WriteRpt2File(cFile));
		oSaved.Close();

		rpReport oLoaded = new rpReport(new __Usual[0]);
		Assert.True(oLoaded._LoadReport(cFile, ""));
		Assert.Equal(cSaved, Describe(oLoaded));
		// Of the 9 lines for 7 kinds, 2 are not objects: the report line and the single section's
		// line.
		Assert.Equal(aKinds.Length, cSaved.Split('\n').Length - 2);
		Assert.Equal(cFile, oLoaded.cRptFile);
		oLoaded.Close();
	}

	[Fact]
	public void OnlyAReportFileIsTakenForAReport()
	{
		string cRpt = Path.Combine(dir, "a.rpt"), cRptx = Path.Combine(dir, "a.rptx");
		string cText = Path.Combine(dir, "b.rpt"), cXml = Path.Combine(dir, "b.rptx"), cNoXml = Path.Combine(dir, "c.rptx");
		rpReport oReport = NewReport();
		oReport.WriteRpt2File(cRpt);
		oReport.WriteRpt2Xml(cRptx);
		oReport.Close();
		// A plain-text .rpt file is refused, even one that opens with this marker.
		File.WriteAllText(cText, "RPW_V09.000_RPT_FILE and more");
		// Well-formed XML under an .rptx name is refused when its root element is not Report.
		File.WriteAllText(cXml, "<Invoice Version=\"3.6\"/>");
		File.WriteAllText(cNoXml, "Report, but no XML");

		// the open dialog's check (CBValid): a report file, else a report archive
		var oValid = (Codeblock)Activator.CreateInstance(typeof(rpReport).Assembly.GetType("Codeblocks.ValidReportFileCodeblock"), true);
		// The two files made by the writers pass the open dialog's codeblock check.
		Assert.True((bool)oValid.Eval(cRpt));
		Assert.True((bool)oValid.Eval(cRptx));
		Assert.False(WelnoRix.Functions.ValidReportFile(cText, false));
		Assert.False(WelnoRix.Functions.ValidReportFile(cXml, false));
		Assert.False(WelnoRix.Functions.ValidReportFile(cNoXml, false));
		Assert.False(WelnoRix.Functions.ValidReportFile(Path.Combine(dir, "none.rpt"), false));
	}
}
