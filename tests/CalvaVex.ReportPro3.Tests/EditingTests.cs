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
using Rdd = PririZa.Functions;

// Editing a new report's objects and sections from its window: the objects' context menu (right button, the item
// chosen through WIN32STUB_POPUPMENU) cuts, copies, pastes, deletes, orders, aligns and sizes them, Edit Undo
// (WM_COMMAND of its menu item) takes a change back; the View menu toggles grid, snap and proof mode; the band bar's
// menu sets the unit and the band's height and padding; sections are added and deleted; variables and expressions.
// Modal dialogs get the user's input from a timer through their own controls.
public unsafe class EditingTests : IDisposable
{
	delegate void TimerProc(void* hWnd, uint uMsg, UIntPtr nID, uint nTime);
	const uint BM_CLICK = 0xF5, WM_COMMAND = 0x0111, WM_RBUTTONDOWN = 0x0204, WM_LBUTTONDOWN = 0x0201, WM_LBUTTONUP = 0x0202, WM_MOUSEMOVE = 0x0200;
	const int IDOK = 1, IDCANCEL = 2;

	readonly string cDir = Path.Combine(Path.GetTempPath(), "editing-tests-" + Guid.NewGuid().ToString("N"));
	static bool lInit;
	rpBaseMDIShell oShell;

	public EditingTests()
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
		if (oShell != null)
		{
			oShell.GetActiveMDIChild()?.EndWindow();
			oShell.Destroy();
		}
		RT.DBCloseAll();
		Directory.Delete(cDir, true);
	}

	static int MakeLParam(int x, int y) { return (y << 16) | (x & 0xFFFF); }

	static rpBand Band(rpSection oSection, int nType)
	{
		return Enumerable.Range(0, (int)RT.ALen(oSection.aBands)).Select(i => (rpBand)__Usual.ToObject(oSection.aBands[i])).First(b => b.nBandType == nType);
	}

	static rpRectangle[] Objects(rpBand oBand)
	{
		return Enumerable.Range(0, (int)RT.ALen(oBand.aObjList)).Select(i => (rpRectangle)__Usual.ToObject(oBand.aObjList[i])).ToArray();
	}

	// a new report (File, New; its data source a table of the test's own): its window
	rpDesigner NewReport()
	{
		string cTable = Path.Combine(cDir, "items.dbf");
		Assert.True(RT.DBCreate(cTable, new __Array(new __Array("NAME", "C", 10, 0), new __Array("QTY", "N", 5, 0)), "DBFCDX"));
		oShell = new rpBaseMDIShell();
		Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", cTable);
		bool lNew = false;
		Drive(() => lNew = oShell.NewReport(""), new Dictionary<Type, Func<rpDialog, bool>>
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
		return (rpDesigner)oShell.GetActiveMDIChild();
	}

	// a rectangle drawn with the mouse at (x, y) of the device, 60 x 30 pixels, with tool cTool
	static rpRectangle Draw(rpDesigner oDesigner, string cTool, int x, int y)
	{
		rpSection oSection = oDesigner.Section;
		typeof(rpSection).GetMethod(cTool).Invoke(oSection, null);
		W.SendMessage(oDesigner.Handle(), WM_LBUTTONDOWN, 1, MakeLParam(x, y));
		W.SendMessage(oDesigner.Handle(), WM_MOUSEMOVE, 1, MakeLParam(x + 60, y + 30));
		W.SendMessage(oDesigner.Handle(), WM_LBUTTONUP, 0, MakeLParam(x + 60, y + 30));
		oSection.Menu_SelectToolPointer();
		return oSection.oLastSelected;
	}

	// the objects' context menu at (x, y), its item nID chosen
	void RightClick(rpDesigner oDesigner, int x, int y, int nID)
	{
		Environment.SetEnvironmentVariable("WIN32STUB_POPUPMENU", nID.ToString());
		try
		{
			W.SendMessage(oDesigner.Handle(), WM_RBUTTONDOWN, 2, MakeLParam(x, y));
		}
		finally
		{
			Environment.SetEnvironmentVariable("WIN32STUB_POPUPMENU", null);
		}
	}

	// Runs fOpen; each dialog that comes up (a window beside the shell, visible, enabled) is handed to the
	// driver of its type on each tick of a timer until the driver says it is done with it.
	void Drive(Action fOpen, Dictionary<Type, Func<rpDialog, bool>> aDrivers)
	{
		ExceptionDispatchInfo oError = null;
		var aDone = new HashSet<IntPtr>();
		TimerProc fTimer = (h, m, id, t) =>
		{
			for (void* hWnd = W.GetWindow(oShell.Handle(), 0u); hWnd != null; hWnd = W.GetWindow(hWnd, 2u))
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

	[Fact]
	public void CutCopyPasteDeleteAndUndoFromTheObjectMenu()
	{
		rpDesigner oDesigner = NewReport();
		rpBand oBody = Band(oDesigner.Section, 500);
		int x = oDesigner.WorkArea.Left + 40, y = oBody.nDevicePosition + 10;
		Draw(oDesigner, "Menu_SelectToolRectangle", x, y);
		Draw(oDesigner, "Menu_SelectToolEllipse", x + 100, y);
		Assert.Equal(2, Objects(oBody).Length);

		oDesigner.Section.Menu_SelectAll();
		Assert.Equal(2u, RT.ALen(oDesigner.Section.aSelected));
		RightClick(oDesigner, x + 30, y + 15, 1001);                // Copy
		Assert.Equal(2u, RT.ALen(WelnoRix.Functions.GetClipBoard()));
		RightClick(oDesigner, x + 30, y + 15, 1002);                // Paste
		Assert.Equal(4, Objects(oBody).Length);
		RightClick(oDesigner, x + 60, y + 25, 1003);                // Delete: the pasted ones (at the first click), selected
		Assert.Equal(new[] { typeof(rpRectangle), typeof(rpEllipse) }, Objects(oBody).Select(o => o.GetType()).ToArray());

		W.SendMessage(oDesigner.Handle(), WM_LBUTTONDOWN, 1, MakeLParam(x + 30, y + 15));
		W.SendMessage(oDesigner.Handle(), WM_LBUTTONUP, 0, MakeLParam(x + 30, y + 15));
		RightClick(oDesigner, x + 30, y + 15, 1000);                // Cut the rectangle
		Assert.Equal(new[] { typeof(rpEllipse) }, Objects(oBody).Select(o => o.GetType()).ToArray());

		W.SendMessage(oDesigner.Handle(), WM_COMMAND, 10023, 0);    // Edit, Undo: the rectangle is back
		oBody = Band(oDesigner.Section, 500);
		Assert.Equal(new[] { typeof(rpRectangle), typeof(rpEllipse) }, Objects(oBody).Select(o => o.GetType()).ToArray());
		W.SendMessage(oDesigner.Handle(), WM_COMMAND, 10023, 0);    // and the delete before it: one step each
		Assert.Equal(4, Objects(Band(oDesigner.Section, 500)).Length);

		oDesigner.Section.Menu_SelectAll();                           // Select All and the Delete key
		W.SendMessage(oDesigner.Handle(), 0x0100 /* WM_KEYDOWN */, 0x2E /* VK_DELETE */, 0);
		W.SendMessage(oDesigner.Handle(), 0x0101 /* WM_KEYUP */, 0x2E, 0);
		Assert.Empty(Objects(Band(oDesigner.Section, 500)));
	}

	// the context menu's command symMethod (an item of the objects' own part of it) on the objects aObjects
	static bool Execute(rpDesigner oDesigner, string cMethod, params rpRectangle[] aObjects)
	{
		var aArray = new __Array(aObjects.Select(o => __Usual.op_Implicit((object)o)).ToArray());
		return new rpDOMenu(oDesigner, oDesigner, aArray, true).Execute(new __Symbol(cMethod));
	}

	static object HitAt(rpDesigner oDesigner, int x, int y)
	{
		object oHit = null;
		oDesigner.Section.HitTest(new cPoint(x, y), ref oHit);
		return oHit;
	}

	[Fact]
	public void ObjectsAreOrderedAlignedShadowedAndTheirTextAlignedAndSized()
	{
		rpDesigner oDesigner = NewReport();
		rpBand oBody = Band(oDesigner.Section, 500);
		int x = oDesigner.WorkArea.Left + 40, y = oBody.nDevicePosition + 10;
		rpRectangle oRect = Draw(oDesigner, "Menu_SelectToolRectangle", x, y);
		rpRectangle oEllipse = Draw(oDesigner, "Menu_SelectToolEllipse", x + 30, y + 15);
		Assert.Same(oEllipse, HitAt(oDesigner, x + 45, y + 22));   // where they overlap, the later lies on top

		Assert.True(Execute(oDesigner, "MENU_SENDTOBACK", oEllipse));
		Assert.Same(oRect, HitAt(oDesigner, x + 45, y + 22));
		Assert.Equal(new rpRectangle[] { oEllipse, oRect }, Objects(oBody));
		Assert.True(Execute(oDesigner, "MENU_BRINGTOFRONT", oEllipse));
		Assert.Same(oEllipse, HitAt(oDesigner, x + 45, y + 22));

		// Align: the left edges of both to the last selected
		Drive(() => Execute(oDesigner, "MENU_SETALIGNMENT", oEllipse, oRect), new Dictionary<Type, Func<rpDialog, bool>>
		{
			[typeof(rpDOAlignDlg)] = oDialog => { Ctl<cCheckBox>(oDialog, 109).Checked = true; Click(oDialog, IDOK); return true; },
		});
		Assert.Equal(oRect.AbsLeft, oEllipse.AbsLeft);

		// Shadow: moved down and right
		int nShadowX = oRect.ShadowX, nShadowY = oRect.ShadowY;
		Drive(() => Execute(oDesigner, "MENU_SETSHADOW", oRect), new Dictionary<Type, Func<rpDialog, bool>>
		{
			[typeof(rpDOShadowDlg)] = oDialog => { Click(oDialog, 106); Click(oDialog, IDOK); return true; },
		});
		Assert.True(oRect.ShadowX > nShadowX && oRect.ShadowY > nShadowY, oRect.ShadowX + " " + oRect.ShadowY);

		// a text: centred, sized to its text; its font dialog cancelled leaves the font
		var oText = new rpText(oBody, new cPoint(0, 1000), new cDimension(4320, 400));
		oText.TextValue = "Total sales";
		oBody.AddDrawObject(oText);
		Drive(() => Execute(oDesigner, "MENU_SETTEXTALIGNMENT", oText), new Dictionary<Type, Func<rpDialog, bool>>
		{
			[typeof(rpDOTextAlignDlg)] = oDialog => { Click(oDialog, 101); Click(oDialog, IDOK); return true; },
		});
		Assert.Equal(1u, oText.TextAlignment);
		Assert.True(Execute(oDesigner, "MENU_AUTOSIZE", oText));
		Assert.InRange(oText.AbsWidth, 100, 4000);
		var oFont = oText.Font;
		int nHeight = oFont.Height;
		Execute(oDesigner, "MENU_SETFONT", oText);
		Assert.Equal(nHeight, oText.Font.Height);
	}

	// the item of the section configuration dialog's list that stands for oSection, picked, and the item of its
	// context menu that runs cMethod chosen (the items are numbered from 1 in the order of the section's MenuOptions)
	static void SectionMenu(rpDialog oDialog, rpSection oSection, string cMethod)
	{
		var oList = Ctl<rpHierarchicalListBox>(oDialog, 100);
		oList.CurrentItemNo = Enumerable.Range(0, oList.ItemCount).First(i => (oList.GetObject((uint)i) as rpSectionCfgItem)?.oChild == oSection);
		__Array aOptions = oSection.MenuOptions;
		int nItem = 1 + Enumerable.Range(0, (int)RT.ALen(aOptions)).First(i => aOptions[i] != __Usual._NIL && ((__Symbol)aOptions[i, 2]).ToString() == cMethod);
		Environment.SetEnvironmentVariable("WIN32STUB_POPUPMENU", nItem.ToString());
		W.PostMessage(oDialog.Handle(), 0x007B /* WM_CONTEXTMENU */, (uint)(IntPtr)oList.Handle(), 0);
	}

	// Report, Sections...: the menu of oSection's item in the dialog's list, its command cMethod chosen; then Close
	void SectionCommand(rpDesigner oDesigner, rpSection oSection, string cMethod)
	{
		int nStep = 0;
		Drive(() => oDesigner.Menu_SectionCFG(), new Dictionary<Type, Func<rpDialog, bool>>
		{
			[typeof(rpSectionCfgDlg)] = oDialog =>
			{
				if (nStep++ == 0)
				{
					SectionMenu(oDialog, oSection, cMethod);
					return false;
				}
				Environment.SetEnvironmentVariable("WIN32STUB_POPUPMENU", null);
				Click(oDialog, IDCANCEL);
				return true;
			},
			[typeof(rpSectionTypeDlg)] = oDialog => { Click(oDialog, IDOK); return true; },   // the first: title section
		});
		Assert.Equal(2, nStep);
	}

	[Fact]
	public void SectionsAreAddedAndDeletedAndTheirHeaderAndFooterBandsToggled()
	{
		rpDesigner oDesigner = NewReport();
		rpSection oMaster = oDesigner.Section;
		SectionCommand(oDesigner, oMaster, "MENU_ADDSECTION");                  // a title section
		Assert.Equal(2u, RT.ALen(oDesigner.Sections));
		var oTitle = (rpSection)__Usual.ToObject(oDesigner.Sections[0]);
		Assert.IsType<rpTitleSection>(oTitle);
		SectionCommand(oDesigner, oTitle, "MENU_DELETESECTION");                // answered yes
		Assert.Equal(1u, RT.ALen(oDesigner.Sections));
		Assert.Same(oMaster, oDesigner.Section);
		// a triggered section goes with both of its own sub-sections
		var oSub = new rpSection(oDesigner.oRpReport, 6, oMaster);
		RT.AAdd(oMaster.aSections, oSub);
		RT.AAdd(oDesigner.Sections, oSub);
		for (int i = 0; i < 2; i++)
		{
			var oSubSub = new rpSection(oDesigner.oRpReport, 6, oSub);
			RT.AAdd(oSub.aSections, oSubSub);
			RT.AAdd(oDesigner.Sections, oSubSub);
		}
		Assert.True(oSub.DeleteSection(oDesigner));
		Assert.Equal(1u, RT.ALen(oDesigner.Sections));
		Assert.Equal(0u, RT.ALen(oMaster.aSections));
		SectionCommand(oDesigner, oMaster, "MENU_TOGGLEHDRFTRBANDS");
		Assert.False(oMaster.lHdrFtrBands);
		Assert.Equal(new[] { 500, 1002 }, Enumerable.Range(0, (int)RT.ALen(oMaster.aBands)).Select(i => ((rpBand)__Usual.ToObject(oMaster.aBands[i])).nBandType).ToArray());
	}

	// the band bar's menu at the handle of the band oBand (or, with lOff, below it, where the units' menu shows),
	// its item nID chosen
	static void BandBarMenu(rpDesigner oDesigner, rpBand oBand, bool lOff, int nID)
	{
		int y = oBand.nDevicePosition + oBand.nDeviceHeight - oDesigner.oBandBar.WindowArea.Top + (lOff ? 40 : 5);
		Environment.SetEnvironmentVariable("WIN32STUB_POPUPMENU", nID.ToString());
		W.SendMessage(oDesigner.oBandBar.Handle(), WM_RBUTTONDOWN, 2, MakeLParam(5, y));
		Environment.SetEnvironmentVariable("WIN32STUB_POPUPMENU", null);
	}

	[Fact]
	public void ViewTogglesUnitsAndTheBandsHeightAndPadding()
	{
		rpDesigner oDesigner = NewReport();
		rpReport oReport = oDesigner.Section.oRpReport;
		bool lGrid = oReport.lGridOn, lSnap = oReport.lSnapOn, lProof = oReport.lProofOn;
		W.SendMessage(oDesigner.Handle(), WM_COMMAND, 10048, 0);           // View: Grid, Snap to Grid, Proof Mode
		W.SendMessage(oDesigner.Handle(), WM_COMMAND, 10049, 0);
		W.SendMessage(oDesigner.Handle(), WM_COMMAND, 10050, 0);
		Assert.Equal(new[] { !lGrid, !lSnap, !lProof }, new[] { oReport.lGridOn, oReport.lSnapOn, oReport.lProofOn });
		W.SendMessage(oDesigner.Handle(), WM_COMMAND, 10050, 0);
		Assert.Equal(lProof, oReport.lProofOn);

		// the band bar's menu: centimetres, then the body band 2.54 cm high (one inch); padding 0.5 inches
		rpBand oBody = Band(oDesigner.Section, 500);
		BandBarMenu(oDesigner, Band(oDesigner.Section, 1002), true, 799);
		try
		{
			Assert.Equal(2.54, (double)WelnoRix.Functions.TWIPS2User(1440), 2);
			Assert.Equal(1440, WelnoRix.Functions.User2TWIPS(new __VOFloat(2.54, 0, 2)));
			Drive(() => BandBarMenu(oDesigner, oBody, false, 809), new Dictionary<Type, Func<rpDialog, bool>>
			{
				[typeof(rpBandHeightDlg)] = oDialog => { Ctl<cMaskedEdit>(oDialog, 101).Value = 2.54; Click(oDialog, IDOK); return true; },
			});
			Assert.Equal(1440, oBody.nBandHeight);
		}
		finally
		{
			BandBarMenu(oDesigner, Band(oDesigner.Section, 1002), true, 800);   // inches again
		}
		Assert.Equal(1.0, (double)WelnoRix.Functions.TWIPS2User(1440), 2);
		Drive(() => BandBarMenu(oDesigner, oBody, false, 810), new Dictionary<Type, Func<rpDialog, bool>>
		{
			[typeof(rpBandPaddingDlg)] = oDialog => { Ctl<cMaskedEdit>(oDialog, 100).Value = 0.5; Click(oDialog, IDOK); return true; },
		});
		Assert.Equal(720, oBody.nBandPadding);
		W.SendMessage(oDesigner.Handle(), WM_COMMAND, 10023, 0);           // Undo: the padding, not the height
		Assert.Equal(0, Band(oDesigner.Section, 500).nBandPadding);
		Assert.Equal(1440, Band(oDesigner.Section, 500).nBandHeight);
	}

	// the expression builder: the expression typed, OK
	static Func<rpDialog, bool> Expression(string cText)
	{
		return oDialog =>
		{
			var oBuilder = (rpExpBuilderDlg)oDialog;
			oBuilder.ExpEdit.TextValue = cText;
			oBuilder.OkBtn();
			return true;
		};
	}

	[Fact]
	public void PrintWhenExpressionsAndAVariableUsedInAField()
	{
		rpDesigner oDesigner = NewReport();
		rpSection oSection = oDesigner.Section;
		rpBand oBody = Band(oSection, 500);
		// the section's print-when, from its menu in the section dialog, entered in the expression builder
		int nStep = 0;
		Drive(() => oDesigner.Menu_SectionCFG(), new Dictionary<Type, Func<rpDialog, bool>>
		{
			[typeof(rpSectionCfgDlg)] = oDialog =>
			{
				if (nStep++ == 0)
				{
					SectionMenu(oDialog, oSection, "MENU_SETPRINTWHEN");
					return false;
				}
				Environment.SetEnvironmentVariable("WIN32STUB_POPUPMENU", null);
				Click(oDialog, IDCANCEL);
				return true;
			},
			[typeof(rpExpBuilderDlg)] = Expression("Items.Qty > 3"),
		});
		Assert.Equal("Items.Qty > 3", oSection.cPrintWhen);
		Assert.Equal(false, (bool)Rdd.ExecuteCodeBlock(oSection.bPrintWhen));      // the table's phantom record: 0

		// an object's print-when from its menu
		rpRectangle oRect = Draw(oDesigner, "Menu_SelectToolRectangle", oDesigner.WorkArea.Left + 40, oBody.nDevicePosition + 10);
		Drive(() => Execute(oDesigner, "MENU_SETPRINTWHEN", oRect), new Dictionary<Type, Func<rpDialog, bool>> { [typeof(rpExpBuilderDlg)] = Expression("Items.Qty = 0") });
		Assert.Equal("Items.Qty = 0", oRect.PrintWhenExp);
		Assert.Equal(true, (bool)Rdd.ExecuteCodeBlock(oRect.PrintWhenBlk));

		// a variable of the report, defined in the variables dialog, used by a field's expression
		Drive(() => oSection.Menu_SpecifyVariables(), new Dictionary<Type, Func<rpDialog, bool>>
		{
			[typeof(rpVariablesDlg)] = oDialog =>
			{
				Ctl<cSingleLineEdit>(oDialog, 102).TextValue = "Greeting";
				Ctl<cSingleLineEdit>(oDialog, 106).TextValue = "'Hello'";
				Ctl<cSingleLineEdit>(oDialog, 111).TextValue = "'Hello'";            // updated (constant)
				Click(oDialog, IDOK);
				return true;
			},
		});
		Assert.Equal(1u, RT.ALen(oSection.aVars));
		var oField = new rpField(oBody, new cPoint(0, 0), new cDimension(1440, 300));
		oField.SetFieldSpecs("Greeting", oSection.ExpBlk(null, 0, null, 0, "Greeting"), false, 0, "", false, true);
		oBody.AddDrawObject(oField);
		Rdd.VariablesReset(oSection.aVars, new __Symbol("REPORT"));
		Assert.Equal("Hello", (string)Rdd.ExecuteCodeBlock(oField.ExpBlk));
	}

	[Fact]
	public void ATriggeredSectionIsAddedWithItsTriggerFromTheExpressionBuilder()
	{
		rpDesigner oDesigner = NewReport();
		rpSection oMaster = oDesigner.Section;
		string cOrders = Path.Combine(cDir, "orders.dbf");
		Assert.True(RT.DBCreate(cOrders, new __Array(new __Array("NAME", "C", 10, 0), new __Array("AMOUNT", "N", 8, 2)), "DBFCDX"));
		Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", cOrders);
		int nStep = 0;
		// Add Section: a standard section, triggered, its table orders.dbf, its trigger typed in the builder
		Drive(() => oDesigner.Menu_SectionCFG(), new Dictionary<Type, Func<rpDialog, bool>>
		{
			[typeof(rpSectionCfgDlg)] = oDialog =>
			{
				if (nStep++ == 0)
				{
					SectionMenu(oDialog, oMaster, "MENU_ADDSECTION");
					return false;
				}
				Environment.SetEnvironmentVariable("WIN32STUB_POPUPMENU", null);
				Click(oDialog, IDCANCEL);
				return true;
			},
			[typeof(rpSectionTypeDlg)] = oDialog =>
			{
				Ctl<cListBox>(oDialog, 100).CurrentItemValue = 4859;              // standard section
				Ctl<cCheckBox>(oDialog, 101).Checked = true;                      // triggered
				Click(oDialog, IDOK);
				return true;
			},
			[typeof(rpDBDriverDlg)] = oDialog =>
			{
				var oList = Ctl<cListBox>(oDialog, 100);
				oList.CurrentItemNo = oList.FindStringExact("DBF (CDX)", -1);
				Click(oDialog, IDOK);
				return true;
			},
			[typeof(rpExpBuilderDlg)] = Expression("Items.Qty > 0"),
		});
		Assert.Equal(2u, RT.ALen(oDesigner.Sections));
		var oChild = (rpSection)__Usual.ToObject(oDesigner.Sections[1]);
		Assert.Same(oMaster, oChild.oParSection);
		Assert.Equal(1u, RT.ALen(oMaster.aSections));
		Assert.Equal("Items.Qty > 0", oChild.cTriggerExp);
		Assert.Equal(false, (bool)Rdd.ExecuteCodeBlock(oChild.bTriggerBlk));
	}
}
