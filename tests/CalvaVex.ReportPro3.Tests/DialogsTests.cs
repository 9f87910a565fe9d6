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

// The dialogs of a drawn object as its context menu opens them on a new report's object: a value changed in the
// dialog's controls and OK (BM_CLICK) change the object, Cancel leaves it; the object inspector lists the
// object's properties and a change made from its context menu shows in its list. The user's input reaches each
// modal dialog inside its loop (a timer), through the dialog's own controls.
public unsafe class DialogsTests : IDisposable
{
	delegate void TimerProc(void* hWnd, uint uMsg, UIntPtr nID, uint nTime);
	const uint BM_CLICK = 0xF5, WM_CONTEXTMENU = 0x007B;
	const int IDOK = 1, IDCANCEL = 2;

	readonly string cDir = Path.Combine(Path.GetTempPath(), "dialogs-tests-" + Guid.NewGuid().ToString("N"));
	static bool lInit;

	public DialogsTests()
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
		Environment.SetEnvironmentVariable("WIN32STUB_POPUPMENU", null);
		RT.DBCloseAll();
		Directory.Delete(cDir, true);
	}

	// a new report (its data source a table of the test's own) with a rectangle in its body band
	(rpBaseMDIShell, rpDesigner, rpRectangle) NewReportWithRectangle()
	{
		string cTable = Path.Combine(cDir, "items.dbf");
		Assert.True(RT.DBCreate(cTable, new __Array(new __Array("NAME", "C", 10, 0)), "DBFCDX"));
		var oShell = new rpBaseMDIShell();
		// File, New report: the data source's driver (DBF (CDX), chosen in its dialog) and table (the file dialog's)
		Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", cTable);
		bool lNew = false;
		Drive(oShell, () => lNew = oShell.NewReport(""), new Dictionary<Type, Func<rpDialog, bool>>
		{
			[typeof(rpDBDriverDlg)] = oDialog =>
			{
				var oList = Ctl<cListBox>(oDialog, 100);
				oList.CurrentItemNo = oList.FindStringExact("DBF (CDX)", -1);
				Click(oDialog, IDOK);
				return true;
			},
		});
		Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", null);
		Assert.True(lNew);
		var oDesigner = (rpDesigner)oShell.GetActiveMDIChild();
		rpSection oSection = oDesigner.Section;
		rpBand oBody = Enumerable.Range(0, (int)RT.ALen(oSection.aBands)).Select(i => (rpBand)__Usual.ToObject(oSection.aBands[i])).First(b => b.nBandType == 500);
		var oRect = new rpRectangle(oBody, new cPoint(0, 0), new cDimension(1440, 720));
		oBody.AddDrawObject(oRect);
		return (oShell, oDesigner, oRect);
	}

	// Runs fOpen; each dialog that comes up (a top-level window beside the shell, enabled) is handed to the
	// driver of its type on each tick of a timer until the driver says it is done with it.
	static void Drive(rpBaseMDIShell oShell, Action fOpen, Dictionary<Type, Func<rpDialog, bool>> aDrivers)
	{
		ExceptionDispatchInfo oError = null;
		var aDone = new HashSet<IntPtr>();
		TimerProc fTimer = (h, m, id, t) =>
		{
			for (void* hWnd = W.GetWindow(oShell.Handle(), 0u /* GW_HWNDFIRST */); hWnd != null; hWnd = W.GetWindow(hWnd, 2u /* GW_HWNDNEXT */))
			{
				var oDialog = CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)hWnd) as rpDialog;
				if (oDialog == null || !W.IsWindowVisible(hWnd) || !W.IsWindowEnabled(hWnd) || !aDrivers.ContainsKey(oDialog.GetType()) || aDone.Contains((IntPtr)hWnd))
				{
					continue;
				}
				try
				{
					if (aDrivers[oDialog.GetType()](oDialog))
					{
						aDone.Add((IntPtr)hWnd);
					}
				}
				catch (Exception e)
				{
					oError = oError ?? ExceptionDispatchInfo.Capture(e);
					aDone.Add((IntPtr)hWnd);
					oDialog.EndDialog(0);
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

	// the position dialog: the left edge entered (inches), then OK or Cancel
	static Func<rpDialog, bool> Position(double nLeft, int nButton)
	{
		return oDialog =>
		{
			Ctl<cMaskedEdit>(oDialog, 101).Value = nLeft;
			Click(oDialog, nButton);
			return true;
		};
	}

	[Fact]
	public void ObjectDialogsChangeTheObjectOnOkAndLeaveItOnCancel()
	{
		var (oShell, oDesigner, oRect) = NewReportWithRectangle();
		var aObjects = new __Array(new __Usual[] { __Usual.op_Implicit((object)oRect) });

		Drive(oShell, () => new rpDOMenu(oDesigner, oDesigner, aObjects, false).Execute(new __Symbol("MENU_SETPOSITION")),
			new Dictionary<Type, Func<rpDialog, bool>> { [typeof(rpDOPositionDlg)] = Position(2.0, IDCANCEL) });
		Assert.Equal(0, oRect.AbsLeft);

		Drive(oShell, () => new rpDOMenu(oDesigner, oDesigner, aObjects, false).Execute(new __Symbol("MENU_SETPOSITION")),
			new Dictionary<Type, Func<rpDialog, bool>> { [typeof(rpDOPositionDlg)] = Position(1.0, IDOK) });
		Assert.Equal(1440, oRect.AbsLeft);
		Assert.Equal(1440, oRect.AbsWidth);

		Assert.True(oRect.LeftStyle >= 0);
		Drive(oShell, () => new rpDOMenu(oDesigner, oDesigner, aObjects, false).Execute(new __Symbol("MENU_SETBORDER")),
			new Dictionary<Type, Func<rpDialog, bool>> { [typeof(rpDOBorderDlg)] = oDialog => { Click(oDialog, 106 /* None */); Click(oDialog, IDOK); return true; } });
		Assert.Equal(-1, oRect.LeftStyle);
		Assert.Equal(-1, oRect.BottomStyle);
		oDesigner.EndWindow();
		oShell.Destroy();
	}

	[Fact]
	public void ObjectInspectorListsTheObjectAndShowsAChangeMadeFromItsContextMenu()
	{
		var (oShell, oDesigner, oRect) = NewReportWithRectangle();
		string[] aBefore = null, aAfter = null;
		Func<rpHierarchicalListBox, string[]> fRows = oList => Enumerable.Range(0, oList.ItemCount).Select(i => oList.GetItemText(i)).ToArray();
		var aDrivers = new Dictionary<Type, Func<rpDialog, bool>>
		{
			[typeof(rpObjInspectDlg)] = oDialog =>
			{
				var oList = Ctl<rpHierarchicalListBox>(oDialog, 100);
				if (aBefore == null)
				{
					// the user picks the rectangle's row and opens its context menu, choosing Position...
					aBefore = fRows(oList);
					oList.CurrentItemNo = Enumerable.Range(0, oList.ItemCount).First(i => (oList.GetObject((uint)i) as rpObjInspItem)?.Obj == oRect);
					Environment.SetEnvironmentVariable("WIN32STUB_POPUPMENU", "1021");
					W.PostMessage(oDialog.Handle(), WM_CONTEXTMENU, (uint)(IntPtr)oList.Handle(), 0);
					return false;
				}
				if (oRect.AbsLeft != 720)
				{
					return false;                                 // the position dialog is not through yet
				}
				aAfter = fRows(oList);
				Click(oDialog, IDCANCEL);                         // Close
				return true;
			},
			[typeof(rpDOPositionDlg)] = oDialog =>
			{
				Environment.SetEnvironmentVariable("WIN32STUB_POPUPMENU", null);
				return Position(0.5, IDOK)(oDialog);
			},
		};
		Drive(oShell, () => new rpObjInspectDlg(oDesigner).InitParams(), aDrivers);

		Assert.Equal(720, oRect.AbsLeft);
		Assert.Contains(aBefore, r => r.Contains(" = "));          // the bands, the rectangle and its attribute lines
		Assert.NotNull(aAfter);
		Assert.NotEqual(aBefore, aAfter);                         // the list shows the new position
		oDesigner.EndWindow();
		oShell.Destroy();
	}
	[Fact]
	public void GroupDialogDefinesAGroupOfTheSection()
	{
		var (oShell, oDesigner, oRect) = NewReportWithRectangle();
		rpSection oSection = oDesigner.Section;
		var aDrivers = new Dictionary<Type, Func<rpDialog, bool>>
		{
			[typeof(rpGroupDlg)] = oDialog =>
			{
				var oGroups = Ctl<cListBox>(oDialog, 106);
				if (oGroups.ItemCount == 0)
				{
					W.PostMessage(W.GetDlgItem(oDialog.Handle(), 107), BM_CLICK, 0, 0);   // Define...
					return false;
				}
				Click(oDialog, IDOK);
				return true;
			},
			[typeof(rpDefineGroupDlg)] = oDialog =>
			{
				Ctl<cSingleLineEdit>(oDialog, 101).TextValue = "ByName";
				Ctl<cSingleLineEdit>(oDialog, 103).TextValue = "Items.Name";
				Click(oDialog, IDOK);
				return true;
			},
		};
		Drive(oShell, () => oSection.Menu_SelectGrouping(), aDrivers);

		Assert.Equal(1u, RT.ALen(oSection.aGroups));
		var oGroup = (rpGroup)__Usual.ToObject(oSection.aGroups[0]);
		Assert.Equal("ByName", oGroup.cName);
		Assert.Equal("Items.Name", oGroup.cExp);
		oDesigner.EndWindow();
		oShell.Destroy();
	}

	// Report > Page Setup... and Report > Columns... on the frame's menu bar: what their combo boxes hold after OK
	// (read once the dialog has ended) reaches the section and its saved .rptx
	[Fact]
	public void PageSetupAndColumnsKeepThePaperAndTheLayoutChosen()
	{
		var (oShell, oDesigner, _) = NewReportWithRectangle();
		rpSection oSection = oDesigner.Section;
		int nPaper = oSection.nPaperSize;
		Assert.NotEqual(0, nPaper);
		Drive(oShell, () => W.SendMessage(oShell.Handle(), 0x0111 /* WM_COMMAND */, 10057, 0), new Dictionary<Type, Func<rpDialog, bool>>
		{
			[typeof(rpPageSetupDlg)] = oDialog => { Click(oDialog, 113 /* Landscape */); Click(oDialog, IDOK); return true; },
		});
		Assert.True(oSection.lLandscape);
		Assert.Equal(nPaper, oSection.nPaperSize);

		rpBand oHeader = Enumerable.Range(0, (int)RT.ALen(oSection.aBands)).Select(i => (rpBand)__Usual.ToObject(oSection.aBands[i])).First(b => b.nBandType == -1);
		int nHeight = oHeader.nBandHeight;
		string cLayout = null;
		Drive(oShell, () => W.SendMessage(oShell.Handle(), 0x0111, 10058, 0), new Dictionary<Type, Func<rpDialog, bool>>
		{
			[typeof(rpColSetupDlg)] = oDialog =>
			{
				var oList = Ctl<cComboBox>(oDialog, 100);
				oList.CurrentItemNo = oList.ItemCount - 1;                      // User-defined, the last
				cLayout = oList.CurrentItem;
				W.SendMessage(oDialog.Handle(), 0x0111, (1u << 16) /* CBN_SELCHANGE */ | 100u, (int)(IntPtr)oList.Handle());
				Ctl<cMaskedEdit>(oDialog, 106).Value = 3;
				Click(oDialog, IDOK);
				return true;
			},
		});
		Assert.Equal(cLayout, oSection.cColLabelName);
		Assert.Equal(3u, oSection.nColCount);
		Assert.Equal(nHeight, oHeader.nBandHeight);

		string cFile = Path.Combine(cDir, "setup.rptx");
		Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", cFile);
		W.SendMessage(oShell.Handle(), 0x0111, 10010 /* Save As */, 0);
		string cXml = File.ReadAllText(cFile);
		Assert.Contains("PaperSize=\"" + nPaper + "\"", cXml);
		Assert.Contains("ColLabelName=\"" + cLayout + "\"", cXml);
		oDesigner.EndWindow();
		oShell.Destroy();
	}
}
