/*
 * Runs the standard, label and cross-tab wizards the way the shell's menu commands start them, and
 * checks the report each one builds from a four-record sales table made in the constructor.
 * RunWizard sets a 50 ms timer whose ticks run inside the wizard's modal loop: each tick answers a
 * visible driver dialog, and the first tick that finds the wizard runs the test's fDrive once and
 * clicks Finish. An exception thrown while driving is captured, the wizard is closed with
 * EndDialog(0), and the exception is thrown again once fStart returns. Ctl, Type, Pick and Page
 * reach a page's controls through their own classes, and Bands, Objects and Sections read back the
 * result.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using CalvaVex.Classmate;
using CalvaVex.ReportPro3;
using Vulcan;
using Xunit;
using RT = VulcanRTFuncs.Functions;
using W = VeltaTro.Functions;

// The report wizards as the shell runs them (File, New, Report Wizard...): each builds a report from a DBF table
// of the test's own. A user's choices reach the wizard inside its modal loop (a timer): texts typed into its
// edits, list and combo box items selected, buttons clicked (BM_CLICK) or their methods run as a click runs them;
// Finish builds the report into a new report window.
public unsafe class WizardsTests : IDisposable
{
	delegate void TimerProc(void* hWnd, uint uMsg, UIntPtr nID, uint nTime);
	/// <summary>
	/// The Win32 button message that makes a button act as if it were clicked.
	/// </summary>
	const uint BM_CLICK = 0xF5;
	/// <summary>
	/// Control IDs of the wizard's Next and Finish buttons, used with Click on the wizard itself.
	/// </summary>
	const int ID_NEXT = 102, ID_FINISH = 103;

	readonly string cDir = Path.Combine(Path.GetTempPath(), "wizards-tests-" + Guid.NewGuid().ToString("N"));
	readonly string cTable;
	/// <summary>
	/// Static, so the library's init calls run for the first instance only; the table, though, is
	/// built again for each test in that test's own directory.
	/// </summary>
	static bool lInit;

	public WizardsTests()
	{
		Directory.CreateDirectory(cDir);
		if (!lInit)
		{
			lInit = true;
			WelnoRix.Functions.__n9f7b49565799606c48825301();
			CalvaVex_Classmate_Gui.Functions.cmGUIDLLInit();
			WelnoRix.Functions.ReportProInit();
		}
		cTable = Path.Combine(cDir, "sales.dbf");
		// REGION C10, PRODUCT C10 and QTY N5, created with DBFCDX.
		Assert.True(RT.DBCreate(cTable, new __Array(new __Array("REGION", "C", 10, 0), new __Array("PRODUCT", "C", 10, 0), new __Array("QTY", "N", 5, 0)), "DBFCDX"));
		Assert.True(RT.DBUseArea(true, "DBFCDX", cTable));
		// Four records; the North ones are Lamp 3 and Chair 2, which the standard wizard's filter
		// and sort leave as Lamp, Chair.
		foreach (var (cRegion, cProduct, nQty) in new[] { ("North", "Lamp", 3), ("South", "Desk", 5), ("North", "Chair", 2), ("East", "Lamp", 7) })
		{
			RT.DBAppend();
			RT.VODBFieldPut(1u, cRegion);
			RT.VODBFieldPut(2u, cProduct);
			RT.VODBFieldPut(3u, nQty);
		}
		// Closed after the appends, so the wizard opens the table itself.
		RT.DBCloseArea();
	}

	public void Dispose()
	{
		// RunWizard sets WIN32STUB_FILEDIALOG but never clears it, so it is cleared here;
		// DBCloseAll then closes any work areas still open before the directory is deleted.
		Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", null);
		RT.DBCloseAll();
		Directory.Delete(cDir, true);
	}

	// Starts the wizard (fStart: the shell's menu command); once its window is up, fDrive makes the user's
	// choices in it (the wizard is found among the shell's sibling windows) and Finish is clicked. Selecting
	// the data source asks for the driver (DBF (CDX) is chosen) and the table (the open-file dialog's choice).
	bool RunWizard<T>(rpBaseMDIShell oShell, Func<bool> fStart, Action<T> fDrive) where T : rpBaseWizard
	{
		// Holds an exception from fDrive so that it can be thrown again on the caller's side with
		// its original stack, after fStart has returned.
		ExceptionDispatchInfo oError = null;
		// Makes fDrive run once only; later ticks still answer driver dialogs but do nothing else.
		bool lDriven = false;
		TimerProc fTimer = (h, m, id, t) =>
		{
			T oWizard = null;
			for (void* hWnd = W.GetWindow(oShell.Handle(), 0u /* GW_HWNDFIRST: the shell's first sibling */); hWnd != null; hWnd = W.GetWindow(hWnd, 2u /* GW_HWNDNEXT */))
			{
				object oWindow = CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)hWnd);
				// The driver dialog is checked before lDriven, so a dialog opened from inside
				// fDrive (by the data source page's button) is still answered by a nested tick;
				// that tick then returns without looking for the wizard.
				if (oWindow is rpDBDriverDlg oDriverDlg && W.IsWindowVisible(hWnd))
				{
					// the table's driver: DBF (CDX), OK
					var oList = Ctl<cListBox>(oDriverDlg, 100);
					oList.CurrentItemNo = oList.FindStringExact("DBF (CDX)", -1);
					Click(oDriverDlg, 1);
					return;
				}
				// Keeps the first window of type T among the siblings; another T further on is
				// ignored.
				oWizard = oWizard ?? oWindow as T;
			}
			if (lDriven || oWizard == null)
			{
				return;
			}
			lDriven = true;
			try
			{
				fDrive(oWizard);
				Click(oWizard, ID_FINISH);
			}
			catch (Exception e)
			{
				oError = ExceptionDispatchInfo.Capture(e);
				// Ends the wizard's modal loop so that fStart returns and the captured error can
				// surface.
				oWizard.EndDialog(0);
			}
		};
		Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", cTable);
		UIntPtr nTimer = W.SetTimer(null, UIntPtr.Zero, 50, (void*)Marshal.GetFunctionPointerForDelegate(fTimer));
		bool lResult;
		try
		{
			lResult = fStart();
		}
		finally
		{
			W.KillTimer(null, nTimer);
			// Keeps the delegate alive until KillTimer has run, so the function pointer passed to
			// SetTimer stays valid.
			GC.KeepAlive(fTimer);
		}
		// Thrown only after the timer is gone, so no further tick runs; on success lResult is
		// fStart's own result.
		oError?.Throw();
		return lResult;
	}

	static void Click(cWindow oOwner, int nID)
	{
		// SendMessage waits for the click to be handled, so any modal dialog the button opens has
		// already been closed again when Click returns.
		W.SendMessage(W.GetDlgItem(oOwner.Handle(), nID), BM_CLICK, 0, 0);
	}

	// the control nID of a wizard's page, through its own class
	static T Ctl<T>(cWindow oOwner, int nID) where T : cControl
	{
		// The cast throws if the control at nID is wrapped by another class; a missing control
		// gives a null handle, whose window object is the library's to decide.
		return (T)CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)W.GetDlgItem(oOwner.Handle(), nID));
	}

	static void Type(cWindow oOwner, int nID, string cText)
	{
		Ctl<cSingleLineEdit>(oOwner, nID).TextValue = cText;
	}

	// selects the item of the list box nID whose text is cText
	static void Pick(cWindow oOwner, int nID, string cText)
	{
		var oList = Ctl<cListBox>(oOwner, nID);
		int nItem = oList.FindStringExact(cText, -1);
		// The message names the missing text when the item is not in the list.
		Assert.True(nItem >= 0, cText);
		oList.CurrentItemNo = nItem;
	}

	static T Page<T>(rpBaseWizard oWizard) where T : cWindow
	{
		// Pages are looked up by their class name in upper case, as a symbol; for example
		// rpwTitleTab becomes RPWTITLETAB.
		return (T)oWizard.GetTab(new __Symbol(typeof(T).Name.ToUpperInvariant()));
	}

	static rpBand[] Bands(rpSection oSection)
	{
		return Enumerable.Range(0, (int)RT.ALen(oSection.aBands)).Select(i => (rpBand)__Usual.ToObject(oSection.aBands[i])).ToArray();
	}

	static string[] Objects(rpBand oBand)
	{
		// A plain rpField shows as "=" plus its expression and an rpText as its text; any other
		// object, subclasses of rpField included, shows its class name, as in "rpColField".
		return Enumerable.Range(0, (int)RT.ALen(oBand.aObjList)).Select(i => __Usual.ToObject(oBand.aObjList[i]))
			.Select(o => o.GetType() == typeof(rpField) ? "=" + ((rpField)o).Expression : o.GetType() == typeof(rpText) ? ((rpText)o).TextValue : o.GetType().Name).ToArray();
	}

	static rpSection[] Sections(rpDesigner oDesigner)
	{
		return Enumerable.Range(0, (int)RT.ALen(oDesigner.Sections)).Select(i => (rpSection)__Usual.ToObject(oDesigner.Sections[i])).ToArray();
	}

	[Fact]
	public void StandardWizardBuildsAGroupedSortedFilteredTableReportWithTitleAndSummaryPages()
	{
		var oShell = new rpBaseMDIShell();
		bool lOk = RunWizard<rpStandardWizard>(oShell, () => oShell.StandardReportWizard(""), oWizard =>
		{
			var oTitle = Page<rpwTitleTab>(oWizard);
			Type(oTitle, 102, "Sales by region");
			Click(oWizard, ID_NEXT);                                // the data source page comes up
			Assert.True(W.IsWindowVisible(Page<rpwDataSourceTab>(oWizard).Handle()));
			Assert.False(W.IsWindowVisible(oTitle.Handle()));
			Click(Page<rpwDataSourceTab>(oWizard), 100);            // select the table
			var oFields = Page<rpwFieldsTab>(oWizard);
			oFields.SelectAllBtn();
			var oSorting = Page<rpwSortingTab>(oWizard);
			// Item 1 of the order combo box is chosen before the field is added, so the sort is
			// added as descending.
			Ctl<cComboBox>(oSorting, 107).CurrentItemNo = 1;        // descending
			Pick(oSorting, 102, "Sales.Qty");
			oSorting.AddBtn();
			var oGrouping = Page<rpwGroupingTab>(oWizard);
			Pick(oGrouping, 102, "Sales.Region");
			oGrouping.AddBtn();
			var oFiltering = Page<rpwFilteringTab>(oWizard);
			oFiltering.AddBtn();                                    // Sales.Region == ...: the operator and value
			// The grid is a non-public field of the filtering page, read through reflection.
			var oGrid = (cGrid)typeof(rpwFilteringTab).GetField("oDCFilterGrid", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oFiltering);
			cListViewItem oRow = oGrid.GetItem(0);
			// Column 3 of the row's text is set to the operator, the row's Value to the compared
			// value, and SetItemAttributes writes the changed row back into the grid.
			oRow.aText[3] = "=";
			oRow.Value = "North";
			oGrid.SetItemAttributes(oRow);
			var oStyle = Page<rpwStyleTab>(oWizard);
			Click(oStyle, 103);                                     // a title page
			Click(oStyle, 104);                                     // a summary page
		});
		Assert.True(lOk);

		var oDesigner = (rpDesigner)oShell.GetActiveMDIChild();
		rpReport oReport = oDesigner.oRpReport;
		Assert.Equal("Sales by region", oReport.cReportTitle);
		rpSection[] aSections = Sections(oDesigner);
		Assert.Equal(new[] { typeof(rpTitleSection), typeof(rpSection), typeof(rpSummarySection) }, aSections.Select(s => s.GetType()));
		rpSection oMain = aSections[1];
		Assert.Same(oMain, oDesigner.Section);
		rpDataSource oDS = oMain.oDataSource;
		Assert.Equal(cTable, oDS.oPrimary.cTable);
		Assert.Equal("Sales.Qty DESC", oDS.SortOrderText);
		Assert.Equal("Sales.Region = \"North\"", oDS.FilterExpression.Trim());
		Assert.Equal(new[] { "Sales.Region" }, Enumerable.Range(0, (int)RT.ALen(oMain.aGroups)).Select(i => ((rpGroup)__Usual.ToObject(oMain.aGroups[i])).cExp));
		var oProduct = Enumerable.Range(0, (int)RT.ALen(oMain.Fields)).Select(i => (rpRDDField)__Usual.ToObject(oMain.Fields[i])).Single(f => f.cAbsName == "Sales.Product");
		var aRows = new System.Collections.Generic.List<string>();
		// PrepareData opens and filters the data; each SkipNext moves one record on, until it
		// returns false or EOF is reached.
		for (bool lRead = oDS.PrepareData(false, null); lRead && !oDS.EOF; lRead = oDS.SkipNext(null))
		{
			aRows.Add(RT.AllTrim((string)oProduct.Value));
		}
		Assert.Equal(new[] { "Lamp", "Chair" }, aRows);                 // the North records, the larger quantity first

		rpBand[] aBands = Bands(oMain);
		// Last picks the innermost group header band when there are several.
		rpBand oHeading = aBands.Last(b => b.IsGroupHeaderType);
		rpBand oBody = aBands.Single(b => b.nBandType == 500);
		// Only the last three objects of the heading are compared; anything placed before them is
		// skipped.
		Assert.Equal(new[] { "Sales.Region", "Sales.Product", "Sales.Qty" }, Objects(oHeading).Skip(Objects(oHeading).Length - 3));
		Assert.Equal(new[] { "=Sales.Region", "=Sales.Product", "=Sales.Qty" }, Objects(oBody));
		Assert.Contains("Sales by region", Objects(aBands[0]));          // the title text in the page header
		Assert.Contains("=PgNo()", Objects(aBands[0]));
		var aFields = Enumerable.Range(0, (int)RT.ALen(oBody.aObjList)).Select(i => (rpField)__Usual.ToObject(oBody.aObjList[i])).ToArray();
		// The first field's right edge lies left of the second's left edge, and so on, so the
		// three fields stand side by side.
		Assert.True(aFields[0].AbsRight < aFields[1].AbsLeft && aFields[1].AbsRight < aFields[2].AbsLeft);   // side by side
		oDesigner.EndWindow();
		oShell.Destroy();
	}

	[Fact]
	public void LabelWizardBuildsLabelsOfTheChosenTypeWithTheFieldsOneUnderTheOther()
	{
		// the label types the wizard offers (Labels300.Sys beside the library): one, three labels across
		string cLabels = Path.Combine(Path.GetDirectoryName(typeof(rpLabelWizard).Assembly.Location), "Labels300.Sys");
		// One label type whose sizes are in inches; at 1440 TWIPS per inch, width 2.5 gives 3600,
		// height 1.0 gives 1440, a gap of 0.25 gives 360, and the top and left margins of 0.5 and
		// 0.25 give 720 and 360.
		Assert.True(RT.DBCreate(cLabels, new __Array(new __Array("NAME", "C", 20, 0), new __Array("TOPMARGIN", "N", 6, 3), new __Array("LEFTMARGIN", "N", 6, 3),
			new __Array("BOTMARGIN", "N", 6, 3), new __Array("RGTMARGIN", "N", 6, 3), new __Array("WIDTH", "N", 6, 3), new __Array("HEIGHT", "N", 6, 3),
			new __Array("HGAP", "N", 6, 3), new __Array("VGAP", "N", 6, 3), new __Array("COLS", "N", 2, 0), new __Array("PAPERWIDTH", "N", 6, 3),
			new __Array("PAPERLENG", "N", 6, 3), new __Array("PAPERSIZE", "N", 3, 0), new __Array("LANDSCAPE", "L", 1, 0)), "DBFCDX"));
		Assert.True(RT.DBUseArea(true, "DBFCDX", cLabels));
		RT.DBAppend();
		object[] aValues = { "Shelf 3x10", 0.5, 0.25, 0.5, 0.25, 2.5, 1.0, 0.25, 0.0, 3, 8.5, 11.0, 1, false };
		for (int i = 0; i < aValues.Length; i++)
		{
			// Each value is turned into a __Usual by its CLR type: strings as they are, doubles as
			// __VOFloat with 6 digits and 3 decimals to match the N 6,3 fields, ints, and bools.
			RT.VODBFieldPut((uint)i + 1, aValues[i] is string c ? (__Usual)c : aValues[i] is double d ? (__Usual)new __VOFloat(d, 6, 3) : aValues[i] is int n ? (__Usual)n : (__Usual)(bool)aValues[i]);
		}
		RT.DBCloseArea();
		var oShell = new rpBaseMDIShell();
		try
		{
			Assert.True(RunWizard<rpLabelWizard>(oShell, () => oShell.LabelReportWizard(""), oWizard =>
			{
				Click(Page<rpwDataSourceTab>(oWizard), 100);
				Page<rpwLabelFieldsTab>(oWizard).SelectAllBtn();
				var oSorting = Page<rpwSortingTab>(oWizard);
				Pick(oSorting, 102, "Sales.Product");
				oSorting.AddBtn();
			}));
		}
		finally
		{
			// Deleted in finally so that the label file beside the library does not outlive the
			// test, even after a failure.
			File.Delete(cLabels);
		}

		var oDesigner = (rpDesigner)oShell.GetActiveMDIChild();
		rpSection oSection = oDesigner.Section;
		Assert.Equal("Shelf 3x10", oSection.cColLabelName);
		Assert.Equal(3u, oSection.nColCount);
		Assert.Equal(new[] { 3600, 1440, 360 }, new[] { oSection.nColWidth, oSection.nColHeight, oSection.nColHGap });   // TWIPS
		Assert.Equal(new[] { 720, 360 }, new[] { oSection.aMargins[0], oSection.aMargins[1] });
		Assert.Equal("Sales.Product ASC", oSection.oDataSource.SortOrderText);
		rpBand oBody = Bands(oSection).Single(b => b.nBandType == 500);
		Assert.True(oBody.lFixedSize);
		Assert.Equal(new[] { "=Sales.Region", "=Sales.Product", "=Sales.Qty" }, Objects(oBody));
		var aFields = Enumerable.Range(0, 3).Select(i => (rpField)__Usual.ToObject(oBody.aObjList[i])).ToArray();
		// Each field's bottom is at or above the next field's top, so the fields stand one under
		// the other.
		Assert.True(aFields[0].AbsBottom <= aFields[1].AbsTop && aFields[1].AbsBottom <= aFields[2].AbsTop);  // one under the other
		Assert.Equal(0, Bands(oSection).Single(b => b.nBandType == -1).nBandHeight);
		oDesigner.EndWindow();
		oShell.Destroy();
	}

	[Fact]
	public void CrossTabWizardBuildsTheCrossTabOfTheExpressionsEntered()
	{
		var oShell = new rpBaseMDIShell();
		Assert.True(RunWizard<rpCrossTabWizard>(oShell, () => oShell.CrossTabReportWizard(""), oWizard =>
		{
			Click(Page<rpwDataSourceTab>(oWizard), 100);
			var oCrossTab = Page<rpwCrossTab>(oWizard);
			// Each axis and the summed value are given as expressions typed into the edits; the
			// rest of the cross-tab page is left as it opens.
			Type(oCrossTab, 102, "Sales.Region");                  // columns
			Type(oCrossTab, 105, "Sales.Region");
			Type(oCrossTab, 112, "Sales.Product");                 // rows
			Type(oCrossTab, 115, "Sales.Product");
			Ctl<cComboBox>(oCrossTab, 122).CurrentItemNo = 0;      // the sum
			Type(oCrossTab, 124, "Sales.Qty");
		}));

		var oDesigner = (rpDesigner)oShell.GetActiveMDIChild();
		var oSection = Assert.IsType<rpCrossTabSection>(oDesigner.Section);
		var oDS = Assert.IsType<rpDataSourceCT>(oSection.oDataSource);
		Assert.Equal(new[] { "Sales.Region", "Sales.Product", "Sales.Qty" }, new[] { oDS.cColDataExp, oDS.cRowDataExp, oDS.cFunctionDataExp });
		Assert.Equal(1u, oDS.nFunction);
		rpBand[] aBands = Bands(oSection);
		Assert.Equal(new[] { "rpColField" }, Objects(aBands[0]));
		Assert.Equal(new[] { "rpRowField", "rpSumField" }, Objects(aBands[1]));
		Assert.Equal(new[] { "rpTagField", "rpTotalField" }, Objects(aBands[3]));
		oDesigner.EndWindow();
		oShell.Destroy();
	}
}
