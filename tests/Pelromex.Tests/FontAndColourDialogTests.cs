using System;
using System.IO;
using System.Linq;
using CalvaVex.Classmate;
using CalvaVex.ReportPro3;
using Vulcan;
using Xunit;
using W = VeltaTro.Functions;

// The font and colour dialogs answered as a user who picks a font (WIN32STUB_FONTDIALOG) or a colour
// (WIN32STUB_COLORDIALOG) and clicks OK.
public unsafe partial class DesignerShellTests
{
	const uint WM_CHAR = 0x0102, BM_CLICK = 0xF5, ID_TOOLPOINTER = 10039, ID_TOOLTEXT = 10044, ID_TOOLGRAPH = 10047, ID_FONT = 10032, TCM_GETITEMRECT = 0x130A;

	// Edit > Font... on a text selected with the pointer: the face and size picked are the text's, in the saved .rptx
	[Fact]
	public void EditFontGivesTheSelectedTextTheFacePickedAndItsSize()
	{
		string cReport = Path.Combine(cDir, "font.rptx");
		rpShellWindow oShell = StartShell();
		try
		{
			rpDesigner oDesign = NewReport(oShell);
			int x = oDesign.WorkArea.Left + 20, y = Body(oDesign).nDevicePosition + 5;
			Command(oShell, ID_TOOLTEXT);
			Drag(oDesign, x, y, 60, 20);
			W.SendMessage(oDesign.oEdit.Handle(), WM_CHAR, 'A', 0);
			Drag(oDesign, x + 340, y + 2, 0, 0);
			Command(oShell, ID_TOOLPOINTER);
			Drag(oDesign, x + 30, y + 10, 0, 0);
			Environment.SetEnvironmentVariable("WIN32STUB_FONTDIALOG", "Courier New,12");
			try
			{
				Command(oShell, ID_FONT);
			}
			finally
			{
				Environment.SetEnvironmentVariable("WIN32STUB_FONTDIALOG", null);
			}
			WithFile(cReport, () => Command(oShell, ID_SAVEAS));
			var oFont = System.Xml.Linq.XDocument.Load(cReport).Descendants("Font").Single();
			Assert.Equal("Courier New", oFont.Attribute("FaceName").Value);
			Assert.Equal("-240", oFont.Attribute("Height").Value);         // 12 points in twips
		}
		finally
		{
			Exit(oShell);
		}
	}

	// a graph drawn: in its wizard's Legend tab, the border colour button; the colour picked is the legend's
	[Fact]
	public void TheGraphLegendsBorderColourIsTheColourPicked()
	{
		rpShellWindow oShell = StartShell();
		try
		{
			Answering(oShell, "WIN32STUB_COLORDIALOG", "0,128,255", (h, o) =>
			{
				void* hTop = (void*)h;
				if (o is GraphWizardDialog && W.IsWindowEnabled(hTop))
				{
					var oTabs = Child<cTabControl>(hTop);
					Vulcan.VO._winRECT r;
					W.SendMessage(oTabs.Handle(), TCM_GETITEMRECT, 5, (int)(IntPtr)(&r));     // the Legend tab, clicked
					W.SendMessage(oTabs.Handle(), WM_LBUTTONDOWN, 1, ((r.top + 2) << 16) | (r.left + 2));
					W.SendMessage(oTabs.Handle(), WM_LBUTTONUP, 0, ((r.top + 2) << 16) | (r.left + 2));
					W.SendMessage(W.GetDlgItem(((rpGWLegendDlg)oTabs.SelectedTabPage).Handle(), 107), BM_CLICK, 0, 0);
					W.SendMessage(W.GetDlgItem(hTop, 103), BM_CLICK, 0, 0);
				}
			}, () =>
			{
				rpDesigner oDesign = NewReport(oShell);
				rpBand oBody = Body(oDesign);
				Command(oShell, ID_TOOLGRAPH);
				Drag(oDesign, oDesign.WorkArea.Left + 20, oBody.nDevicePosition + 5, 50, 30);
				var oGraph = Assert.IsType<rpGraph>(__Usual.ToObject(VulcanRTFuncs.Functions.ATail(oBody.aObjList)));
				oDesign.lReportUpdated = false;
				Assert.Equal(0xFF8000u, oGraph.oLegend.ColorOutLine.ColorRef);
			});
		}
		finally
		{
			Exit(oShell);
		}
	}
}
