using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using CalvaVex.Classmate;
using CalvaVex.ReportPro3;
using Vulcan;
using Vulcan.VO;
using Xunit;
using RT = VulcanRTFuncs.Functions;
using W = VeltaTro.Functions;

// The data jobs of a report as the report window runs them: File, New report (the driver dialog and the file
// dialog's table), then Report, Sections...: the data source tree of the sections dialog, whose items' context
// menus (the stand-in's WIN32STUB_POPUPMENU picks the item) add a table, change its driver, relate a child table,
// choose the index and tag and a seek value; the section's sort order and filter; the data dictionary's pick
// dialogs; the expression checks (the report's error dialog for a wrong field); configuring ReportPro's drivers.
// The users' answers come from a timer inside the modal loops, one step per dialog, in their order.
public unsafe class DataJobsTests : IDisposable
{
	delegate void TimerProc(void* hWnd, uint uMsg, UIntPtr nID, uint nTime);
	const uint BM_CLICK = 0xF5, WM_CONTEXTMENU = 0x7B;

	readonly string cDir = Path.Combine(Path.GetTempPath(), "datajobs-tests-" + Guid.NewGuid().ToString("N"));
	readonly string cPeople, cOrders;
	static bool lInit;

	public DataJobsTests()
	{
		Directory.CreateDirectory(cDir);
		if (!lInit)
		{
			lInit = true;
			WelnoRix.Functions.__n9f7b49565799606c48825301();
			CalvaVex_Classmate_Gui.Functions.cmGUIDLLInit();
			WelnoRix.Functions.ReportProInit();
		}
		cPeople = Path.Combine(cDir, "people.dbf");
		cOrders = Path.Combine(cDir, "orders.dbf");
		Create(cPeople, new __Array(new __Array("ID", "N", 3, 0), new __Array("NAME", "C", 10, 0), new __Array("AGE", "N", 3, 0)),
			new object[] { 1, "dora", 52 }, new object[] { 2, "Anna", 45 }, new object[] { 3, "carl", 28 }, new object[] { 4, "Bert", 33 });
		Create(cOrders, new __Array(new __Array("CUSTID", "N", 3, 0), new __Array("ITEM", "C", 10, 0)),
			new object[] { 4, "lamp" }, new object[] { 2, "chair" }, new object[] { 1, "desk" });
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", null);
		Environment.SetEnvironmentVariable("WIN32STUB_POPUPMENU", null);
		RT.DBCloseAll();
		Directory.Delete(cDir, true);
	}

	static void Create(string cFile, __Array aStruct, params object[][] aRows)
	{
		Assert.True(RT.DBCreate(cFile, aStruct, "DBFCDX"));
		Assert.True(RT.DBUseArea(true, "DBFCDX", cFile));
		foreach (object[] aRow in aRows)
		{
			RT.DBAppend();
			for (int i = 0; i < aRow.Length; i++)
			{
				RT.VODBFieldPut((uint)i + 1, aRow[i] is int n ? (__Usual)n : (__Usual)(string)aRow[i]);
			}
		}
		RT.DBCloseArea();
	}

	// Runs fStart; each step answers the first visible top-level window of its type, in turn. A step may open
	// further dialogs (answered by the next steps while it waits). A failed step ends every dialog left.
	static void Run(Action fStart, params (Type oType, Action<cWindow> fAnswer)[] aSteps)
	{
		var oSteps = new Queue<(Type oType, Action<cWindow> fAnswer)>(aSteps);
		ExceptionDispatchInfo oError = null;
		TimerProc fTimer = (h, m, id, t) =>
		{
			foreach (cWindow oWindow in TopWindows())
			{
				if (oError != null)
				{
					(oWindow as cBaseDialog)?.EndDialog(0);
				}
				else if (oSteps.Count > 0 && oSteps.Peek().oType.IsInstanceOfType(oWindow))
				{
					var fAnswer = oSteps.Dequeue().fAnswer;
					try
					{
						fAnswer(oWindow);
					}
					catch (Exception e)
					{
						oError = oError ?? ExceptionDispatchInfo.Capture(e);
					}
					return;
				}
			}
		};
		UIntPtr nTimer = W.SetTimer(null, UIntPtr.Zero, 30, (void*)Marshal.GetFunctionPointerForDelegate(fTimer));
		try
		{
			fStart();
		}
		finally
		{
			W.KillTimer(null, nTimer);
			GC.KeepAlive(fTimer);
		}
		oError?.Throw();
		Assert.Empty(oSteps);
	}

	static cWindow oShellWindow;

	static IEnumerable<cWindow> TopWindows()
	{
		var aWindows = new List<cWindow>();
		for (void* hWnd = W.GetWindow(oShellWindow.Handle(), 0u /* GW_HWNDFIRST */); hWnd != null; hWnd = W.GetWindow(hWnd, 2u /* GW_HWNDNEXT */))
		{
			if (W.IsWindowVisible(hWnd) && CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)hWnd) is cWindow oWindow)
			{
				aWindows.Add(oWindow);
			}
		}
		return aWindows;
	}

	static T Ctl<T>(cWindow oOwner, int nID) where T : cControl
	{
		return (T)CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)W.GetDlgItem(oOwner.Handle(), nID));
	}

	static void Click(cWindow oOwner, int nID)
	{
		W.SendMessage(W.GetDlgItem(oOwner.Handle(), nID), BM_CLICK, 0, 0);
	}

	// the driver dialog: the driver of the description given, OK
	static (Type, Action<cWindow>) Driver(string cDescription)
	{
		return (typeof(rpDBDriverDlg), w =>
		{
			var oList = Ctl<cListBox>(w, 100);
			oList.CurrentItemNo = oList.FindStringExact(cDescription, -1);
			Assert.True(oList.CurrentItemNo >= 0, cDescription);
			Click(w, 1);
		});
	}

	// the sections dialog: the row of the data source item given is selected, its context menu opened and the
	// item of the command chosen (its menu IDs are the options' positions)
	static (Type, Action<cWindow>) Command(Func<rpBaseDataSourceItem> fItem, string cCommand)
	{
		return (typeof(rpSectionCfgDlg), w =>
		{
			var oList = Ctl<rpHierarchicalListBox>(w, 100);
			rpBaseDataSourceItem oItem = fItem();
			int nRow = Enumerable.Range(0, (int)oList.ItemCount).First(i => ((rpSectionCfgItem)oList.GetObject((uint)i)).oChild == oItem);
			oList.CurrentItemNo = nRow;
			__Array aOptions = oItem.MenuOptions;
			int nOption = Enumerable.Range(0, (int)RT.ALen(aOptions)).First(i => aOptions[i] != __Usual._NIL && ((__Symbol)aOptions[i, 2]).ToString() == cCommand) + 1;
			Environment.SetEnvironmentVariable("WIN32STUB_POPUPMENU", nOption.ToString());
			try
			{
				W.SendMessage(w.Handle(), WM_CONTEXTMENU, (uint)(IntPtr)oList.Handle(), 0);
			}
			finally
			{
				Environment.SetEnvironmentVariable("WIN32STUB_POPUPMENU", null);
			}
		});
	}

	static (Type, Action<cWindow>) CloseDialog = (typeof(rpSectionCfgDlg), w => Click(w, 2));

	// File, New report on the table given (DBF (CDX))
	rpDesigner NewReport(rpBaseMDIShell oShell, string cTable)
	{
		Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", cTable);
		Run(() => Assert.True(oShell.NewReport("")), Driver("DBF (CDX)"));
		Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", null);
		return (rpDesigner)oShell.GetActiveMDIChild();
	}

	// closes the report window (its changes not saved: the report and its tables close) and the shell (without
	// ending the thread's message loop, which a closed shell does)
	static void End(rpBaseMDIShell oShell)
	{
		if (oShell.GetActiveMDIChild() is rpDesigner oDesigner)
		{
			oDesigner.lReportUpdated = false;
			oDesigner.EndWindow();
		}
		oShell.Destroy();
	}

	static string[] FieldNames(rpSection oSection)
	{
		return Enumerable.Range(0, (int)RT.ALen(oSection.Fields)).Select(i => ((rpRDDField)__Usual.ToObject(oSection.Fields[i])).cAbsName).ToArray();
	}

	// the records as the report reads them: the values of the fields named, joined
	static List<string> Read(rpSection oSection, params string[] aNames)
	{
		rpDataSource oDS = oSection.oDataSource;
		var aFields = Enumerable.Range(0, (int)RT.ALen(oSection.Fields)).Select(i => (rpRDDField)__Usual.ToObject(oSection.Fields[i])).ToArray();
		var aRows = new List<string>();
		for (bool lRead = oDS.PrepareData(false, null); lRead && !oDS.EOF; lRead = oDS.SkipNext(null))
		{
			aRows.Add(string.Join(" ", aNames.Select(c => RT.AllTrim(RT.AsString(aFields.Single(f => f.cAbsName == c).Value)))));
		}
		return aRows;
	}

	[Fact]
	public void ATableAddedToTheReportFollowsItsParentThroughTheRelationChosen()
	{
		var oShell = new rpBaseMDIShell();
		oShellWindow = oShell;
		try
		{
			rpDesigner oDesigner = NewReport(oShell, cOrders);
			rpSection oSection = oDesigner.Section;
			rpDataSource oDS = oSection.oDataSource;
			Assert.Equal(new[] { "Orders.Custid", "Orders.Item" }, FieldNames(oSection));

			Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", cPeople);    // the table added
			Run(() => oDesigner.Menu_SectionCFG(),
				Command(() => oDS.oPrimary, "MENU_SETRDD"), Driver("DBF (CDX)"),
				Command(() => oDS.oPrimary, "MENU_ADDTABLE"), Driver("DBF (CDX)"),
				Command(() => (rpRDDTable)__Usual.ToObject(oDS.oPrimary.aChildTables[0]), "MENU_SETRELATIONSHIP"),
				(typeof(rpRDDRelationshipDlg), w =>
				{
					Ctl<cTextControl>(w, 101).Caption = "Orders.Custid";
					Ctl<cTextControl>(w, 104).Caption = "People.Id";
					Click(w, 1);
				}),
				CloseDialog);
			var oChild = (rpRDDTable)__Usual.ToObject(oDS.oPrimary.aChildTables[0]);
			Assert.Equal(new[] { cPeople, "DBFCDX", "People.Id", "Orders.Custid" }, new[] { oChild.cTable, oChild.cDriver, oChild.cRelationExp, oChild.cParentExp });
			Assert.Equal(new[] { "Orders.Custid", "Orders.Item", "People.Id", "People.Name", "People.Age" }, FieldNames(oSection));
			Assert.Equal(new[] { "lamp Bert", "chair Anna", "desk dora" }, Read(oSection, "Orders.Item", "People.Name"));

			// the field list offers the new table's fields (chosen in its table list) and browses a field's data
			rpFieldWizardDlg oFieldList = oDesigner.oFieldWizard;
			var oTables = Ctl<cComboBox>(oFieldList, 101);
			oTables.CurrentItemNo = oTables.FindStringExact("People", -1);
			W.SendMessage(oFieldList.Handle(), 0x0111 /* WM_COMMAND */, (1u << 16) /* CBN_SELCHANGE */ | 101u, (int)(IntPtr)oTables.Handle());
			var oFields = Ctl<cListBox>(oFieldList, 102);
			Assert.Equal(new[] { "People.Id", "People.Name", "People.Age" }, Enumerable.Range(0, (int)oFields.ItemCount).Select(i => oFields.GetItemText(i)));
			oFields.CurrentItemNo = 1;
			var aData = new List<string>();
			Run(() => oFieldList.BrowseBtn(), (typeof(rpFldBrowseDlg), w =>
			{
				var oData = Ctl<cListBox>(w, 101);
				aData.AddRange(Enumerable.Range(0, (int)oData.ItemCount).Select(i => oData.GetItemText(i).Trim()));
				Click(w, 2);
			}));
			Assert.Equal(new[] { "dora", "Anna", "carl", "Bert" }, aData);
		}
		finally
		{
			End(oShell);
		}
	}

	// the relationship dialog's index button: the file dialog's validation block opens the index chosen in the
	// child's work area, so its first tag and key show
	[Fact]
	public void TheRelationshipDialogsIndexButtonShowsTheChosenIndexsTag()
	{
		string cCdx = Path.Combine(cDir, "people.cdx");
		Assert.True(RT.DBUseArea(true, "DBFCDX", cPeople));
		Assert.True(RT.OrdCreate(cCdx, "NAME", "Upper(NAME)"));
		RT.DBCloseArea();
		var oShell = new rpBaseMDIShell();
		oShellWindow = oShell;
		try
		{
			rpDataSource oDS = NewReport(oShell, cOrders).Section.oDataSource;
			string[] aShown = null;
			Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", cPeople);    // the table added
			Run(() => ((rpDesigner)oShell.GetActiveMDIChild()).Menu_SectionCFG(),
				Command(() => oDS.oPrimary, "MENU_ADDTABLE"), Driver("DBF (CDX)"),
				Command(() => (rpRDDTable)__Usual.ToObject(oDS.oPrimary.aChildTables[0]), "MENU_SETRELATIONSHIP"),
				(typeof(rpRDDRelationshipDlg), w =>
				{
					Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", cCdx);
					Click(w, 110);
					aShown = new[] { 109, 113, 104 }.Select(n => Ctl<cTextControl>(w, n).Caption).ToArray();
					Click(w, 2);
				}),
				CloseDialog);
			Assert.Equal(new[] { cCdx, "Name", "Upper(NAME)" }, aShown);
		}
		finally
		{
			End(oShell);
		}
	}

	// the expression builder: the text typed, OK
	static (Type, Action<cWindow>) Expression(string cText)
	{
		return (typeof(rpExpBuilderDlg), w =>
		{
			var oBuilder = (rpExpBuilderDlg)w;
			oBuilder.ExpEdit.TextValue = cText;
			oBuilder.OkBtn();
		});
	}

	[Fact]
	public void TheTableIndexTagAndSeekChosenForTheReportsTableGiveItsRecords()
	{
		string cCdx = Path.Combine(cDir, "people.cdx");
		Assert.True(RT.DBUseArea(true, "DBFCDX", cPeople));
		Assert.True(RT.OrdCreate(cCdx, "NAME", "Upper(NAME)"));
		Assert.True(RT.OrdCreate(cCdx, "AGE", "AGE"));
		RT.DBCloseArea();
		var oShell = new rpBaseMDIShell();
		oShellWindow = oShell;
		try
		{
			rpDesigner oDesigner = NewReport(oShell, cOrders);
			rpSection oSection = oDesigner.Section;
			rpRDDTable oTable = oSection.oDataSource.oPrimary;
			Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", cPeople);    // the open-table dialog's table
			Run(() => oDesigner.Menu_SectionCFG(),
				Command(() => oTable, "MENU_SETTABLE"),
				Command(() => oTable, "MENU_SETPRIMARYINDEX"),
				(typeof(rpIndexChangeDlg), w =>
				{
					Ctl<cSingleLineEdit>(w, 101).TextValue = cCdx;
					((rpIndexChangeDlg)w).TagNameBtn();                // the tag dialog lists the index's tags
					((rpIndexChangeDlg)w).OkBtn();
				}),
				(typeof(rpRDDTagDlg), w =>
				{
					Ctl<cListView>(w, 2009).Seek(-1, "Name", true);
					((rpRDDTagDlg)w).OkBtn();
				}),
				Command(() => oTable, "MENU_SETSEEK"), Expression("'BERT'"),
				CloseDialog);
			Assert.Same(oTable, oSection.oDataSource.oPrimary);
			// the table keeps its name in the report (the report's expressions name it)
			Assert.Equal(new[] { cPeople, "people", "Orders", cCdx, "NAME", "'BERT'" }, new[] { oTable.cTable, oTable.cOrgName, oTable.cAbsName, oTable.cNtx, oTable.cNtxTag, oTable.cSeekExp });
			Assert.Equal(new[] { "Bert", "carl", "dora" }, Read(oSection, "Orders.Name"));
		}
		finally
		{
			End(oShell);
		}
	}

	[Fact]
	public void TheSortOrderAndFilterOfTheSectionChooseTheRecordsAWrongFilterIsShownInTheErrorDialog()
	{
		var oShell = new rpBaseMDIShell();
		oShellWindow = oShell;
		try
		{
			rpDesigner oDesigner = NewReport(oShell, cPeople);
			rpSection oSection = oDesigner.Section;
			Run(() => oSection.Menu_SetSortOrder(), (typeof(rpSortOrderDlg), w =>
			{
				var oFields = Ctl<cListBox>(w, 102);
				oFields.CurrentItemNo = oFields.FindStringExact("People.Age", -1);
				Assert.True(oFields.CurrentItemNo >= 0);
				Ctl<cComboBox>(w, 107).CurrentItemNo = 1;               // descending
				((rpSortOrderDlg)w).AddBtn();
				((rpSortOrderDlg)w).OkBtn();
			}));
			Assert.Equal("People.Age DESC", oSection.oDataSource.SortOrderText);

			// a filter that does not compile, kept anyway (the message box's Yes): the report's error dialog tells
			// of it and the filter passes every record
			string cError = null;
			Run(() => oSection.Menu_SetFilter(), Expression("People.Age > "), (typeof(rpErrorDlg), w =>
			{
				cError = Ctl<cTextControl>(w, 101).Caption;
				Click(w, 2);
			}));
			Assert.Contains("Invalid filter expression: People.Age >", cError);
			Assert.Equal(new[] { "dora", "Anna", "Bert", "carl" }, Read(oSection, "People.Name"));
			Run(() => oSection.Menu_SetFilter(), Expression("People.Age > 30"));
			Assert.Equal("People.Age > 30", oSection.oDataSource.FilterExpression);
			Assert.Equal(new[] { "dora", "Anna", "Bert" }, Read(oSection, "People.Name"));
		}
		finally
		{
			End(oShell);
		}
	}

	// Report > Sort Order... on the frame's menu bar: a numeric field descending (keys of different widths: "  5"
	// beside " 90"), alone and after an ascending part
	[Fact]
	public void ADescendingSortOnANumberOrdersTheRecordsByItsValue()
	{
		string cStock = Path.Combine(cDir, "stock.dbf");
		Create(cStock, new __Array(new __Array("ITEM", "C", 10, 0), new __Array("SHELF", "C", 2, 0), new __Array("QTY", "N", 3, 0)),
			new object[] { "Bolt", "B", 40 }, new object[] { "Nut", "A", 15 }, new object[] { "Washer", "B", 90 }, new object[] { "Rivet", "A", 5 });
		var oShell = new rpBaseMDIShell();
		oShellWindow = oShell;
		try
		{
			rpSection oSection = NewReport(oShell, cStock).Section;
			Func<(string, int)[], (Type, Action<cWindow>)> fOrder = aParts => (typeof(rpSortOrderDlg), w =>
			{
				for (var oOrder = Ctl<cListBox>(w, 106); oOrder.ItemCount > 0; ((rpSortOrderDlg)w).RemoveBtn())
				{
					oOrder.CurrentItemNo = 0;
				}
				foreach (var (cField, nDirection) in aParts)
				{
					var oFields = Ctl<cListBox>(w, 102);
					oFields.CurrentItemNo = oFields.FindStringExact(cField, -1);
					Ctl<cComboBox>(w, 107).CurrentItemNo = nDirection;
					((rpSortOrderDlg)w).AddBtn();
				}
				Click(w, 1);
			});
			Run(() => W.SendMessage(oShell.Handle(), 0x0111 /* WM_COMMAND */, 10034, 0), fOrder(new[] { ("Stock.Qty", 1) }));
			Assert.Equal(new[] { "Washer", "Bolt", "Nut", "Rivet" }, Read(oSection, "Stock.Item"));
			Run(() => W.SendMessage(oShell.Handle(), 0x0111, 10034, 0), fOrder(new[] { ("Stock.Shelf", 0), ("Stock.Qty", 1) }));
			Assert.Equal("Stock.Shelf ASC, Stock.Qty DESC", oSection.oDataSource.SortOrderText);
			Assert.Equal(new[] { "Nut", "Rivet", "Washer", "Bolt" }, Read(oSection, "Stock.Item"));
		}
		finally
		{
			End(oShell);
		}
	}

	[Fact]
	public void TheDataDictionaryOffersItsTablesAndIndexesAndTheChosenOnesOpen()
	{
		string cCdx = Path.Combine(cDir, "people.cdx");
		Assert.True(RT.DBUseArea(true, "DBFCDX", cPeople));
		Assert.True(RT.OrdCreate(cCdx, "AGE", "AGE"));
		RT.DBCloseArea();
		string cDD = Path.Combine(cDir, "report.dd");
		File.WriteAllText(cDD, "[Tables]\r\nCustomers=Our customers,people.dbf,DBFCDX\r\nOrders=Open orders,orders.dbf,DBFCDX,RDD\r\n"
			+ "[Indexes Customers]\r\nBy age=people.cdx,AGE\r\n");
		var oShell = new rpBaseMDIShell();
		oShellWindow = oShell;
		var aOffered = new List<string>();
		Func<int, string, (Type, Action<cWindow>)> fPick = (nItem, cType) => (cType == "T" ? typeof(rpDDTableSelectDlg) : typeof(rpDDIndexSelectDlg), w =>
		{
			var oList = Ctl<cListBox>(w, 100);
			aOffered.AddRange(Enumerable.Range(0, (int)oList.ItemCount).Select(i => oList.GetItemText(i)));
			oList.CurrentItemNo = nItem;
			Click(w, 1);
		});
		try
		{
			Run(() => Assert.True(oShell.NewReport(cDD)), fPick(0, "T"));
			var oDesigner = (rpDesigner)oShell.GetActiveMDIChild();
			rpSection oSection = oDesigner.Section;
			rpRDDTable oTable = oSection.oDataSource.oPrimary;
			Assert.Equal(new[] { cPeople, "DBFCDX" }, new[] { oTable.cTable, oTable.cDriver });
			Run(() => oDesigner.Menu_SectionCFG(), Command(() => oTable, "MENU_SETPRIMARYINDEX"), fPick(0, "I"), CloseDialog);
			Assert.Equal(new[] { "Customers", "Orders", "By age" }, aOffered);
			Assert.Equal(new[] { cCdx, "AGE" }, new[] { oTable.cNtx, oTable.cNtxTag });
			Assert.Equal(new[] { "carl", "Bert", "Anna", "dora" }, Read(oSection, "Customers.Name"));   // the dictionary's name
		}
		finally
		{
			End(oShell);
		}
	}

	// the expression builder's tabs and buttons build the expression (a double click on a list's item puts it in
	// at the caret); the report functions are called in the expression as the report reads its records
	[Fact]
	public void TheExpressionBuilderBuildsAFilterFromItsTabsAndCallsTheReportFunctions()
	{
		const uint WM_COMMAND = 0x0111, LBN_DBLCLK = 2;
		var oShell = new rpBaseMDIShell();
		oShellWindow = oShell;
		try
		{
			rpDesigner oDesigner = NewReport(oShell, cPeople);
			rpSection oSection = oDesigner.Section;
			Action<cWindow, int, string> fDoubleClick = (oTab, nID, cItem) =>
			{
				var oList = Ctl<cListBox>(oTab, nID);
				oList.CurrentItemNo = oList.FindStringExact(cItem, -1);
				Assert.True(oList.CurrentItemNo >= 0, cItem);
				W.SendMessage(oTab.Handle(), WM_COMMAND, (LBN_DBLCLK << 16) | (uint)nID, (int)(IntPtr)oList.Handle());
			};
			Run(() => oSection.Menu_SetFilter(), (typeof(rpExpBuilderDlg), w =>
			{
				var oBuilder = (rpExpBuilderDlg)w;
				var oTabs = Ctl<cTabControl>(w, 100);
				fDoubleClick(oTabs.GetPageFromIndex(0), 101, "People.Age");
				Click(w, 112);                                          // >
				oBuilder.ExpEdit.SelectedText = "30 ";
				Click(w, 119);                                          // .AND.
				fDoubleClick(oTabs.GetPageFromIndex(1), 100, "IsBetween( nValue , nMin , nMax )");
				Assert.Equal("People.Age>30 .AND.IsBetween( nValue , nMin , nMax )", oBuilder.ExpEdit.TextValue);
				oBuilder.ExpEdit.TextValue = "People.Age > 30 .AND. IsBetween( People.Age , 40 , 50 ) .AND. OccursIn( 'n', People.Name ) = 2";
				oBuilder.OkBtn();
			}));
			Assert.Equal(new[] { "Anna" }, Read(oSection, "People.Name"));
		}
		finally
		{
			End(oShell);
		}
	}

	// Configure ReportPro lists the drivers and data-source plug-ins of RpWin.INI (beside the library) and keeps
	// them on OK: the driver dialog of a table offers them, its table's driver chosen; the report's properties
	// leave them as they are
	[Fact]
	public void ConfiguringReportProListsAndKeepsTheDriversOfRpWinIni()
	{
		string cIni = Path.Combine(Path.GetDirectoryName(typeof(rpDesigner).Assembly.Location), "RpWin.INI");
		string[] aDrivers = { "DBF (NTX), DBFNTX", "DBF (CDX), DBFCDX", "SQL tables, ODBC, rpSQLTable" };
		File.WriteAllText(cIni, "[DataDrivers]\r\n" + string.Concat(aDrivers.Select((c, i) => "RDD" + (i + 1) + "=" + c + "\r\n")));
		var oShell = new rpBaseMDIShell();
		oShellWindow = oShell;
		try
		{
			rpDesigner oDesigner = NewReport(oShell, cPeople);
			var aListed = new List<string>();
			Run(() => oDesigner.Menu_ConfigureReportPro(), (typeof(DriverConfigDialog), w =>
			{
				var oList = Ctl<cListBox>(w, 116);
				aListed.AddRange(Enumerable.Range(0, (int)oList.ItemCount).Select(i => oList.GetItemText(i)));
				Click(w, 1);
			}));
			Assert.Equal(aDrivers, aListed);
			var oIni = new cIniFile(cIni);
			Assert.Equal(aDrivers, Enumerable.Range(1, 3).Select(i => oIni.GetString("DataDrivers", "RDD" + i, "")));

			rpRDDTable oTable = oDesigner.Section.oDataSource.oPrimary;
			string cSelected = null;
			aListed.Clear();
			Run(() => oDesigner.Menu_SectionCFG(), Command(() => oTable, "MENU_SETRDD"), (typeof(rpDBDriverDlg), w =>
			{
				var oList = Ctl<cListBox>(w, 100);
				aListed.AddRange(Enumerable.Range(0, (int)oList.ItemCount).Select(i => oList.GetItemText(i)));
				cSelected = oList.CurrentItem;
				Click(w, 2);
			}), CloseDialog);
			Assert.Equal(new[] { "DBF (NTX)", "DBF (CDX)", "SQL tables" }, aListed);
			Assert.Equal("DBF (CDX)", cSelected);                           // the table's driver

			Run(() => oDesigner.Menu_ConfigureReport(), (typeof(rpReportCfgDlg), w =>
			{
				Ctl<cSingleLineEdit>(w, 101).TextValue = "People";
				Click(w, 1);
			}));
			Assert.Equal("People", oDesigner.oRpReport.cReportTitle);
			oIni = new cIniFile(cIni);
			Assert.Equal(aDrivers, Enumerable.Range(1, 3).Select(i => oIni.GetString("DataDrivers", "RDD" + i, "")));
		}
		finally
		{
			End(oShell);
			File.Delete(cIni);
			PririZa.Functions.InitDataSourceList();
		}
	}

	// the texts the report prints (the stand-in printer's .emf pages), each ended by '|'
	string Printed(rpReport oReport)
	{
		Environment.SetEnvironmentVariable("WIN32STUB_PRINTER_DIR", cDir);
		try
		{
			Assert.True(oReport.Print());
			_winMSG sMsg;
			for (DateTime dEnd = DateTime.Now.AddSeconds(10); oReport.oPrinter.Mode != cPrinter.PM_IDLE && DateTime.Now < dEnd; System.Threading.Thread.Sleep(10))
			{
				while (W.PeekMessage(&sMsg, null, 0, 0, 1))
				{
					W.TranslateMessage(&sMsg);
					W.DispatchMessage(&sMsg);
				}
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("WIN32STUB_PRINTER_DIR", null);
		}
		var sText = new System.Text.StringBuilder();
		foreach (string cFile in Directory.GetFiles(cDir, "*.emf").OrderBy(f => f))
		{
			byte[] b = File.ReadAllBytes(cFile);
			for (int nOff = 0; nOff + 8 <= b.Length;)
			{
				uint nType = BitConverter.ToUInt32(b, nOff), nSize = BitConverter.ToUInt32(b, nOff + 4);
				if (nType == 84 /* EMR_EXTTEXTOUTW */)
				{
					sText.Append(System.Text.Encoding.Unicode.GetString(b, nOff + BitConverter.ToInt32(b, nOff + 48), 2 * BitConverter.ToInt32(b, nOff + 44)).Trim()).Append('|');
				}
				if (nType == 14 || nSize < 8) break;
				nOff += (int)nSize;
			}
			File.Delete(cFile);
		}
		return sText.ToString();
	}

	// The rule the jobs rest on: the report, as it prints, reads its primary table from the seek value on in the
	// order of the index tag, and for each record the child table's record of the relation
	[Fact]
	public void TheReportPrintsFromTheSeekOnEachRecordWithItsRelatedChildRecord()
	{
		string cCdx = Path.Combine(cDir, "orders.cdx");
		Assert.True(RT.DBUseArea(true, "DBFCDX", cOrders));
		Assert.True(RT.OrdCreate(cCdx, "ITEM", "ITEM"));
		RT.DBCloseArea();
		var oShell = new rpBaseMDIShell();
		oShellWindow = oShell;
		try
		{
			rpDesigner oDesigner = NewReport(oShell, cOrders);
			rpSection oSection = oDesigner.Section;
			rpRDDTable oTable = oSection.oDataSource.oPrimary;
			oTable.cNtx = cCdx;
			oTable.cNtxTag = "ITEM";
			oTable.UseIndex(__Usual._NIL, false);
			oTable.SeekExpression = "'d'";
			Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", cPeople);
			Run(() => oDesigner.Menu_SectionCFG(),
				Command(() => oTable, "MENU_ADDTABLE"), Driver("DBF (CDX)"),
				Command(() => (rpRDDTable)__Usual.ToObject(oTable.aChildTables[0]), "MENU_SETRELATIONSHIP"),
				(typeof(rpRDDRelationshipDlg), w =>
				{
					Ctl<cTextControl>(w, 101).Caption = "Orders.Custid";
					Ctl<cTextControl>(w, 104).Caption = "People.Id";
					Click(w, 1);
				}),
				CloseDialog);
			rpBand oBody = Enumerable.Range(0, (int)RT.ALen(oSection.aBands)).Select(i => (rpBand)__Usual.ToObject(oSection.aBands[i])).Single(b => b.nBandType == 500);
			var oField = new rpField(oBody, new cPoint(0, 0), new cDimension(4320, 300));
			oField.Expression = "Trim(Orders.Item) + ' ' + Trim(People.Name)";
			oBody.AddDrawObject(oField);
			oDesigner.oRpReport.ValidateExpressions();                 // as the designer does after a change
			oDesigner.oRpReport.cRptFile = Path.Combine(cDir, "Orders.rpt");
			Assert.Equal("desk dora|lamp Bert|", Printed(oDesigner.oRpReport));
		}
		finally
		{
			End(oShell);
		}
	}
}
