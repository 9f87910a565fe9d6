using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using CalvaVex.Classmate;
using CalvaVex.ReportPro3;
using Vulcan;
using Xunit;
using RT = VulcanRTFuncs.Functions;
using W = VeltaTro.Functions;

// The graph wizard, driven through its own buttons, builds a graph on a new report's fields. The graph
// object: its chart lives in the chart engine (stubs/win32/chartengine.c), which keeps what the
// graph sets and hands it back, also after the graph is saved (.rptx) and read back; drawn into a metafile
// DC, the chart has a bar per value, as high as the values the graph's columns fetched, or a line per column.
public unsafe class GraphTests
{
	delegate void TimerProc(void* hWnd, uint uMsg, UIntPtr nID, uint nTime);
	const uint BM_CLICK = 0xF5;
	static bool lInit;

	[DllImport("libwin32.so")]
	static extern uint GetEnhMetaFileBits(IntPtr hEMF, uint nSize, byte[] aBuffer);

	public GraphTests()
	{
		if (!lInit)
		{
			lInit = true;
			WelnoRix.Functions.__n9f7b49565799606c48825301();
			CalvaVex_Classmate_Gui.Functions.cmGUIDLLInit();
			WelnoRix.Functions.ReportProInit();
		}
	}

	// a graph with the columns North and South, as the graph wizard adds them
	static rpGraph NewGraph()
	{
		var oGraph = new rpGraph(new __Usual[0]);
		oGraph.AddColumn(new __Array(new __Usual[] { "North", "NORTH", __Usual._NIL }));
		oGraph.AddColumn(new __Array(new __Usual[] { "South", "SOUTH", __Usual._NIL }));
		return oGraph;
	}

	static rpGraphColumn Column(rpGraph oGraph, int n)
	{
		return (rpGraphColumn)__Usual.ToObject(oGraph.aCols[n]);
	}

	static void CheckSettings(rpGraph oGraph)
	{
		Assert.Equal("Sales", oGraph.Title);
		Assert.True(oGraph.IsTypeLine());
		Assert.True(oGraph.Effect3d);
		Assert.Equal(38, oGraph.AngleZToX);
		Assert.Equal("Month", oGraph.oAxisX.Title);
		Assert.False(oGraph.oAxisYLeft.AutoSize);
		Assert.Equal(-5.0, oGraph.oAxisYLeft.Min);
		Assert.Equal(12.5, oGraph.oAxisYLeft.Max);
		Assert.Equal("Arial", oGraph.oTitleFont.Name);
		Assert.True(oGraph.oLegend.IsOnBottom());
		Assert.Equal(new[] { "North", "South" }, new[] { Column(oGraph, 0).Title, Column(oGraph, 1).Title });
	}

	[Fact]
	public void A_graph_keeps_its_settings_in_the_chart_engine_and_in_a_saved_report()
	{
		rpGraph oGraph = NewGraph();
		oGraph.Title = "Sales";
		oGraph.TypeLine();
		oGraph.Effect3d = true;
		oGraph.oAxisX.Title = "Month";
		oGraph.oAxisYLeft.AutoSize = false;
		oGraph.oAxisYLeft.Min = -5;
		oGraph.oAxisYLeft.Max = 12.5;
		oGraph.oTitleFont.Name = "Arial";
		oGraph.oLegend.OnBottom();
		CheckSettings(oGraph);

		var oRead = new rpGraph(new __Usual[0]);
		Assert.True(oRead.ImportCfgFromXml(oGraph.ExportCfg2Xml(), null, new __VOFloat(1.0, 0, 0), new __VOFloat(1.0, 0, 0), "", "", "", 0));
		CheckSettings(oRead);
		Assert.Equal("NORTH", Column(oRead, 0).cGetValue1);
	}

	// the records of the chart drawn into a metafile DC: type and parameters
	static List<(uint nType, int[] aParams)> Draw(rpGraph oGraph)
	{
		void* hDC = W.CreateEnhMetaFile(null, IntPtr.Zero, null, IntPtr.Zero);
		Assert.True(oGraph.Display(hDC, true, 0, 0, 800, 400));
		void* hEMF = W.CloseEnhMetaFile(hDC);
		byte[] b = new byte[GetEnhMetaFileBits((IntPtr)hEMF, 0, null)];
		GetEnhMetaFileBits((IntPtr)hEMF, (uint)b.Length, b);
		W.DeleteEnhMetaFile(hEMF);
		var aRecords = new List<(uint, int[])>();
		for (int nOff = 0; nOff + 8 <= b.Length;)
		{
			int nSize = BitConverter.ToInt32(b, nOff + 4);
			aRecords.Add((BitConverter.ToUInt32(b, nOff), Enumerable.Range(0, (nSize - 8) / 4).Select(i => BitConverter.ToInt32(b, nOff + 8 + 4 * i)).ToArray()));
			nOff += Math.Max(nSize, 8);
		}
		return aRecords;
	}

	[Fact]
	public void A_graph_drawn_into_a_metafile_has_a_bar_per_value_or_a_line_per_column()
	{
		const uint EMR_RECTANGLE = 43, EMR_LINETO = 54;
		rpGraph oGraph = NewGraph();
		double[][] aValues = { new[] { 3.0, 7.0, 4.0 }, new[] { 5.0, 2.0, 6.0 } };   // per column, per record
		for (int nCol = 0; nCol < 2; nCol++)
		{
			Column(oGraph, nCol).aData = new __Array(aValues[nCol].Select(v => (__Usual)new __Array(new __Usual[] { v })).ToArray());
		}
		oGraph.nLastRec = 3;

		// bars stand on the value axis, record by record, a column's bar after the other's: as high as the values
		var aRects = Draw(oGraph).Where(r => r.nType == EMR_RECTANGLE).Select(r => r.aParams).ToList();
		int nAxis = aRects.GroupBy(p => p[3]).OrderByDescending(g => g.Count()).First().Key;
		var aBars = aRects.Where(p => p[3] == nAxis).OrderBy(p => p[0]).ToList();
		Assert.Equal(6, aBars.Count);
		double[] aExpected = { 3, 5, 7, 2, 4, 6 };
		int nTallest = aBars.Max(p => p[3] - p[1]);
		for (int i = 0; i < 6; i++)
		{
			Assert.InRange(aBars[i][3] - aBars[i][1], (int)(aExpected[i] / 7 * nTallest) - 1, (int)(aExpected[i] / 7 * nTallest) + 1);
		}

		// as a line chart: no bars, two segments per column beside the two axes
		oGraph.TypeLine();
		var aLines = Draw(oGraph);
		Assert.Equal(aRects.Count - 6, aLines.Count(r => r.nType == EMR_RECTANGLE));
		Assert.Equal(2 + 2 * 2, aLines.Count(r => r.nType == EMR_LINETO));
	}

	static T Window<T>(void* hWnd) where T : class
	{
		return CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)hWnd) as T;
	}

	[Fact]
	public void The_graph_wizard_builds_a_graph_of_the_reports_fields()
	{
		string cDir = Path.Combine(Path.GetTempPath(), "graph-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(cDir);
		string cTable = Path.Combine(cDir, "sales.dbf");
		Assert.True(RT.DBCreate(cTable, new __Array(new __Array("MONTH", "C", 10, 0), new __Array("AMOUNT", "N", 10, 2)), "DBFCDX"));
		rpBaseMDIShell oShell = null;
		Exception oError = null;
		bool lDriven = false;
		// the user: OK on the data driver of the new report; in the wizard, Next, the field Amount added from
		// the field list, Next, a line chart, Finish
		TimerProc fUser = (h, m, id, t) =>
		{
			for (void* hTop = oShell == null ? null : W.GetWindow(oShell.Handle(), 0u); hTop != null; hTop = W.GetWindow(hTop, 2u /* GW_HWNDNEXT */))
			{
				Window<rpDBDriverDlg>(hTop)?.OkBtn();
				var oWizard = Window<GraphWizardDialog>(hTop);
				if (oWizard == null || lDriven || !W.IsWindowVisible(hTop))
				{
					continue;
				}
				lDriven = true;
				try
				{
					var oTabs = Window<cTabControl>(W.GetDlgItem(hTop, 100));
					W.SendMessage(W.GetDlgItem(hTop, 102), BM_CLICK, 0, 0);
					rpGWFieldListDlg oFields = null;
					for (void* h2 = W.GetWindow(oShell.Handle(), 0u); h2 != null; h2 = W.GetWindow(h2, 2u))
					{
						oFields = oFields ?? Window<rpGWFieldListDlg>(h2);
					}
					var oList = Window<cListBox>(W.GetDlgItem(oFields.Handle(), 100));
					int nAmount = Enumerable.Range(0, oList.ItemCount).First(i => { oList.CurrentItemNo = i; return oList.CurrentItem.EndsWith("Amount"); });
					oList.CurrentItemNo = nAmount;
					Window<cSingleLineEdit>(W.GetDlgItem(oFields.Handle(), 102)).TextValue = "Amount";
					W.SendMessage(W.GetDlgItem(oFields.Handle(), 103), BM_CLICK, 0, 0);
					W.SendMessage(W.GetDlgItem(hTop, 102), BM_CLICK, 0, 0);
					W.SendMessage(W.GetDlgItem(oTabs.GetPageFromIndex(2).Handle(), 101), BM_CLICK, 0, 0);
					W.SendMessage(W.GetDlgItem(hTop, 103), BM_CLICK, 0, 0);
				}
				catch (Exception e)
				{
					oError = e;
					oWizard.EndDialog(0);
				}
				return;
			}
		};
		UIntPtr nTimer = W.SetTimer(null, UIntPtr.Zero, 50, (void*)Marshal.GetFunctionPointerForDelegate(fUser));
		try
		{
			oShell = new rpBaseMDIShell();
			Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", cTable);
			Assert.True(oShell.NewReport(""));
			Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", null);
			var oDesigner = (rpDesigner)oShell.GetActiveMDIChild();
			rpSection oSection = oDesigner.Section;
			rpBand oBody = Enumerable.Range(0, (int)RT.ALen(oSection.aBands)).Select(i => (rpBand)__Usual.ToObject(oSection.aBands[i])).First(b => b.nBandType == 500);
			var oGraph = (rpGraph)WelnoRix.Functions.CreateRpDrawObject(14, oBody, new cPoint(0, 0), new cDimension(2880, 1440), null);

			Assert.True(oGraph.GraphWizard(oDesigner, oDesigner));
			Assert.Null(oError);
			Assert.Equal(1u, RT.ALen(oGraph.aCols));
			Assert.Equal("Amount", Column(oGraph, 0).Title);
			Assert.EndsWith("Amount", Column(oGraph, 0).cGetValue1);
			Assert.True(oGraph.IsTypeLine());
		}
		finally
		{
			W.KillTimer(null, nTimer);
			GC.KeepAlive(fUser);
			Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", null);
			RT.DBCloseAll();
			Directory.Delete(cDir, true);
		}
	}
}
