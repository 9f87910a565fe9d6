using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using CalvaVex.Classmate;
using CalvaVex.ReportPro3;
using Vulcan;
using Xunit;
using RT = VulcanRTFuncs.Functions;
using W = VeltaTro.Functions;

// Objects drawn into a new report's body band as a user draws them: the tool chosen as the report window's
// menu chooses it (rpSection.Menu_SelectTool*), then the mouse down, moved and up in the band; the dialog each
// kind asks for (the expression builder of a field, the picture style of a picture, the data source of an
// embedded section, the graph wizard) answered through its own controls inside its loop (a timer). A text is
// edited in place (keys typed into its editor, ended by a click outside); an object is stretched by its handle.
public unsafe class ObjectsTests : IDisposable
{
	delegate void TimerProc(void* hWnd, uint uMsg, UIntPtr nID, uint nTime);
	const uint BM_CLICK = 0xF5, WM_COMMAND = 0x0111, LBN_DBLCLK = 2, WM_CHAR = 0x0102;
	const uint WM_LBUTTONDOWN = 0x0201, WM_LBUTTONUP = 0x0202, WM_MOUSEMOVE = 0x0200, WM_LBUTTONDBLCLK = 0x0203, MK_LBUTTON = 1;

	readonly string cDir = Path.Combine(Path.GetTempPath(), "objects-tests-" + Guid.NewGuid().ToString("N"));
	static bool lInit;

	public ObjectsTests()
	{
		Directory.CreateDirectory(cDir);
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
		Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", null);
		RT.DBCloseAll();
		Directory.Delete(cDir, true);
	}

	// Runs fOpen; each dialog that comes up is handed to the driver of its type on a timer's tick, once.
	static void Drive(rpBaseMDIShell oShell, Action fOpen, Dictionary<Type, Action<cWindow>> aDrivers)
	{
		ExceptionDispatchInfo oError = null;
		var aDone = new HashSet<IntPtr>();
		TimerProc fTimer = (h, m, id, t) =>
		{
			for (void* hWnd = W.GetWindow(oShell.Handle(), 0u /* GW_HWNDFIRST */); hWnd != null; hWnd = W.GetWindow(hWnd, 2u /* GW_HWNDNEXT */))
			{
				var oDialog = CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)hWnd) as cWindow;
				if (oDialog == null || !W.IsWindowVisible(hWnd) || !W.IsWindowEnabled(hWnd) || !aDrivers.ContainsKey(oDialog.GetType()) || aDone.Contains((IntPtr)hWnd))
				{
					continue;
				}
				aDone.Add((IntPtr)hWnd);
				try
				{
					aDrivers[oDialog.GetType()](oDialog);
				}
				catch (Exception e)
				{
					oError = oError ?? ExceptionDispatchInfo.Capture(e);
					(oDialog as rpDialog)?.EndDialog(0);
				}
				return;
			}
		};
		UIntPtr nTimer = W.SetTimer(null, UIntPtr.Zero, 50, (void*)Marshal.GetFunctionPointerForDelegate(fTimer));
		try
		{
			fOpen();
		}
		finally
		{
			W.KillTimer(null, nTimer);
			GC.KeepAlive(fTimer);
		}
		oError?.Throw();
	}

	static void Click(cWindow oOwner, int nID)
	{
		W.SendMessage(W.GetDlgItem(oOwner.Handle(), nID), BM_CLICK, 0, 0);
	}

	static T Ctl<T>(cWindow oOwner, int nID) where T : cControl
	{
		return (T)CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)W.GetDlgItem(oOwner.Handle(), nID));
	}

	static int MakeLParam(int x, int y) { return (y << 16) | (x & 0xFFFF); }

	static void Mouse(rpDesigner oDesigner, uint nMsg, int x, int y)
	{
		W.SendMessage(oDesigner.Handle(), nMsg, nMsg == WM_LBUTTONUP ? 0u : MK_LBUTTON, MakeLParam(x, y));
	}

	// the mouse pressed at x, y, moved by dx, dy and let go
	static void Drag(rpDesigner oDesigner, int x, int y, int dx, int dy)
	{
		Mouse(oDesigner, WM_LBUTTONDOWN, x, y);
		Mouse(oDesigner, WM_MOUSEMOVE, x + dx / 2, y + dy / 2);
		Mouse(oDesigner, WM_MOUSEMOVE, x + dx, y + dy);
		Mouse(oDesigner, WM_LBUTTONUP, x + dx, y + dy);
	}

	static void Type(cWindow oEdit, string cKeys)
	{
		foreach (char c in cKeys)
		{
			W.SendMessage(oEdit.Handle(), WM_CHAR, c, 0);
		}
	}

	// File, New report over a table of the test's own: the data driver DBF (CDX) chosen in its dialog
	static void ChooseDriver(cWindow oDialog)
	{
		var oList = Ctl<cListBox>(oDialog, 100);
		oList.CurrentItemNo = oList.FindStringExact("DBF (CDX)", -1);
		Click(oDialog, 1);
	}

	static rpBand Body(rpSection oSection)
	{
		return Enumerable.Range(0, (int)RT.ALen(oSection.aBands)).Select(i => (rpBand)__Usual.ToObject(oSection.aBands[i])).First(b => b.nBandType == 500);
	}

	static object Last(rpBand oBand)
	{
		return __Usual.ToObject(RT.ATail(oBand.aObjList));
	}

	// a 2 x 2 24-bit BMP file
	string SmallBmp()
	{
		string cFile = Path.Combine(cDir, "logo.bmp");
		var b = new byte[54 + 16];
		b[0] = (byte)'B'; b[1] = (byte)'M';
		BitConverter.GetBytes(b.Length).CopyTo(b, 2);
		BitConverter.GetBytes(54).CopyTo(b, 10);
		BitConverter.GetBytes(40).CopyTo(b, 14);
		BitConverter.GetBytes(2).CopyTo(b, 18);
		BitConverter.GetBytes(2).CopyTo(b, 22);
		BitConverter.GetBytes((short)1).CopyTo(b, 26);
		BitConverter.GetBytes((short)24).CopyTo(b, 28);
		BitConverter.GetBytes(16).CopyTo(b, 34);
		File.WriteAllBytes(cFile, b);
		return cFile;
	}

	[Fact]
	public void EachKindIsDrawnWithItsToolAndATextIsEditedInPlace()
	{
		string cTable = Path.Combine(cDir, "regions.dbf");
		Assert.True(RT.DBCreate(cTable, new __Array(new __Array("REGION", "C", 10, 0), new __Array("AMOUNT", "N", 10, 2)), "DBFCDX"));
		string cBmp = SmallBmp();
		var oShell = new rpBaseMDIShell();
		var aBefore = new HashSet<IntPtr>();
		for (void* hWnd = W.GetWindow(oShell.Handle(), 0u); hWnd != null; hWnd = W.GetWindow(hWnd, 2u))
		{
			aBefore.Add((IntPtr)hWnd);
		}
		aBefore.Remove((IntPtr)oShell.Handle());
		try
		{
			Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", cTable);
			bool lNew = false;
			Drive(oShell, () => lNew = oShell.NewReport(""), new Dictionary<Type, Action<cWindow>> { [typeof(rpDBDriverDlg)] = ChooseDriver });
			Assert.True(lNew);
			var oDesigner = (rpDesigner)oShell.GetActiveMDIChild();
			rpSection oSection = oDesigner.Section;
			rpBand oBody = Body(oSection);
			int x = oDesigner.WorkArea.Left + 20, y = oBody.nDevicePosition + 5;

			// a text: typed into its editor as soon as it is drawn, ended by a click outside
			oSection.Menu_SelectToolText();
			Drag(oDesigner, x, y, 60, 20);
			var oText = Assert.IsType<rpText>(Last(oBody));
			Assert.NotNull(oDesigner.oEdit);
			Type(oDesigner.oEdit, "Sales");
			Drag(oDesigner, x + 340, y + 2, 0, 0);
			Assert.Null(oDesigner.oEdit);
			Assert.Equal("Sales", oText.TextValue);

			// edited in place again: a double click on it with the pointer, all of it typed over
			oSection.Menu_SelectToolPointer();
			Mouse(oDesigner, WM_LBUTTONDOWN, x + 30, y + 10);
			Mouse(oDesigner, WM_LBUTTONUP, x + 30, y + 10);
			Mouse(oDesigner, WM_LBUTTONDBLCLK, x + 30, y + 10);
			Assert.NotNull(oDesigner.oEdit);
			Assert.Equal("Sales", oDesigner.oEdit.TextValue);
			Type(oDesigner.oEdit, "\u0001Total");                      // Ctrl+A, then the new text
			Mouse(oDesigner, WM_LBUTTONDOWN, x + 340, y + 2);
			Mouse(oDesigner, WM_LBUTTONUP, x + 340, y + 2);
			Assert.Equal("Total", oText.TextValue);

			// a field: its expression from the data source's field list of the expression builder (double click)
			oSection.Menu_SelectToolField();
			Drive(oShell, () => Drag(oDesigner, x + 70, y, 60, 20), new Dictionary<Type, Action<cWindow>>
			{
				[typeof(rpExpBuilderDlg)] = oDialog =>
				{
					cWindow oTab = Ctl<cTabControl>(oDialog, 100).GetPageFromIndex(0);
					var oList = Ctl<cListBox>(oTab, 101);
					oList.CurrentItemNo = Enumerable.Range(0, oList.ItemCount).First(i => { oList.CurrentItemNo = i; return oList.CurrentItem.EndsWith("Region"); });
					W.SendMessage(oTab.Handle(), WM_COMMAND, (LBN_DBLCLK << 16) | 101u, (int)(IntPtr)oList.Handle());
					((rpExpBuilderDlg)oDialog).OkBtn();
				},
			});
			var oField = Assert.IsType<rpField>(Last(oBody));
			Assert.EndsWith("Region", oField.Expression);

			// a picture: its BMP file chosen through the picture style's file button
			oSection.Menu_SelectToolPicture();
			Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", cBmp);
			Drive(oShell, () => Drag(oDesigner, x + 140, y, 40, 30), new Dictionary<Type, Action<cWindow>>
			{
				[typeof(rpDOPictureStyleDlg)] = oDialog => { Click(oDialog, 105); Click(oDialog, 1); },
			});
			var oPicture = Assert.IsType<rpPicture>(Last(oBody));
			Assert.Equal(cBmp, oPicture.cSource);

			// an embedded section over the same table
			oSection.Menu_SelectToolEmbeddedSection();
			Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", cTable);
			Drive(oShell, () => Drag(oDesigner, x + 190, y, 50, 30), new Dictionary<Type, Action<cWindow>> { [typeof(rpDBDriverDlg)] = ChooseDriver });
			var oEmbedded = Assert.IsType<rpEmbeddedSectionObj>(Last(oBody));
			Assert.NotNull(oEmbedded.oSection);

			// a graph: the graph wizard comes up; Finish
			oSection.Menu_SelectToolGraph();
			Drive(oShell, () => Drag(oDesigner, x + 250, y, 50, 30), new Dictionary<Type, Action<cWindow>>
			{
				[typeof(GraphWizardDialog)] = oDialog => Click(oDialog, 103),
			});
			var oGraph = Assert.IsType<rpGraph>(Last(oBody));
			Assert.Equal(5u, RT.ALen(oBody.aObjList));

			// the graph, selected as it was drawn, stretched by its bottom-right handle 20 pixels to the right
			oSection.Menu_SelectToolPointer();
			int nWidth = oGraph.AbsWidth, nHeight = oGraph.AbsHeight;
			Drag(oDesigner, x + 300, y + 30, 20, 0);
			Assert.Same(oGraph, oSection.oLastSelected);
			Assert.InRange(oGraph.AbsWidth - nWidth, WelnoRix.Functions.DeviceX2TWIPS(20) - 30, WelnoRix.Functions.DeviceX2TWIPS(20) + 30);
			Assert.Equal(nHeight, oGraph.AbsHeight);
		}
		finally
		{
			Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", null);
			// the graph wizard's pages and field list are windows it owns, which the stand-in's DestroyWindow leaves
			// (it lets go of owned windows instead of destroying them): ended here, so a later wizard does not find them
			var aLeft = new List<IntPtr>();
			for (void* hWnd = W.GetWindow(oShell.Handle(), 0u); hWnd != null; hWnd = W.GetWindow(hWnd, 2u))
			{
				string cType = CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)hWnd)?.GetType().Name ?? "";
				if (!aBefore.Contains((IntPtr)hWnd) && (cType.StartsWith("Graph") || cType.StartsWith("rpGW")))
				{
					aLeft.Add((IntPtr)hWnd);
				}
			}
			oShell.EndWindow();
			foreach (IntPtr hWnd in aLeft)
			{
				W.DestroyWindow((void*)hWnd);
			}
		}
	}
}
