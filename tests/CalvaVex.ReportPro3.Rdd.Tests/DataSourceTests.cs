/*
 * Each test instance builds its own temporary directory holding two small DBF tables, and Dispose
 * closes every work area and removes the directory. A test wires an rpDataSource to an
 * rpBaseSection, opens tables through rpRDDTable, and calls RebuildTableList before it reads the
 * section's Fields. Where the code under test opens a modal dialog, a timer callback set
 * beforehand finds that dialog among the top-level windows, fills in its controls and presses a
 * button; the timer is killed once the modal call returns. Read drives the report's record loop
 * and collects one string per record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using CalvaVex.ReportPro3;
using Vulcan;
using Xunit;
using static VulcanRTFuncs.Functions;
using W = VeltaTro.Functions;

namespace CalvaVex.ReportPro3.Rdd.Tests
{
	// A report section's data source over DBF tables of its own, as the designer joins the classes:
	// the table opened through its driver, its fields, filter and sort order on the records the report
	// reads, a child table following its parent, and the data source written to and read from an .rpt.
	public unsafe class DataSourceTests : IDisposable
	{
		/// <summary>
		/// Signature of the callback handed to SetTimer as a native function pointer; the delegate
		/// must stay reachable until KillTimer, which each test ensures with GC.KeepAlive.
		/// </summary>
		delegate void TimerProc(void* hWnd, uint uMsg, UIntPtr nID, uint nTime);

		/// <summary>
		/// xUnit creates a new instance per test, so every test gets its own directory and freshly
		/// built tables.
		/// </summary>
		readonly string dir = Path.Combine(Path.GetTempPath(), "rdd" + Guid.NewGuid().ToString("N"));
		readonly string people, orders;

		public DataSourceTests()
		{
			System.IO.Directory.CreateDirectory(dir);
			people = Path.Combine(dir, "people.dbf");
			orders = Path.Combine(dir, "orders.dbf");
			// people has ID, NAME and AGE with four rows whose names mix upper and lower case, so
			// that sorting shows byte order. orders has CUSTID and ITEM with three rows whose
			// CUSTID points at people IDs 4, 2 and 1.
			Create(people, new __Array(new __Array("ID", "N", 3, 0), new __Array("NAME", "C", 10, 0), new __Array("AGE", "N", 3, 0)),
				new object[] { 1, "dora", 52 }, new object[] { 2, "Anna", 45 }, new object[] { 3, "carl", 28 }, new object[] { 4, "Bert", 33 });
			Create(orders, new __Array(new __Array("CUSTID", "N", 3, 0), new __Array("ITEM", "C", 10, 0)),
				new object[] { 4, "lamp" }, new object[] { 2, "chair" }, new object[] { 1, "desk" });
		}

		/// <summary>
		/// The structure rows are name, type, length and decimals. Each row is appended and its
		/// values are put by 1-based field position; an int becomes a numeric usual and any other
		/// value is cast to string. The area is closed afterwards, so the tests open the file fresh
		/// through the driver.
		/// </summary>
		static void Create(string file, __Array stru, params object[][] rows)
		{
			Assert.True(DBCreate(file, stru, "DBFCDX"));
			Assert.True(DBUseArea(true, "DBFCDX", file));
			foreach (object[] row in rows)
			{
				DBAppend();
				for (int i = 0; i < row.Length; i++)
					VODBFieldPut((uint)i + 1, row[i] is int n ? (__Usual)n : (__Usual)(string)row[i]);
			}
			DBCloseArea();
		}

		/// <summary>
		/// All work areas are closed first, so no table or index file is still held open when the
		/// directory is deleted.
		/// </summary>
		public void Dispose()
		{
			DBCloseAll();
			System.IO.Directory.Delete(dir, true);
		}

		/// <summary>
		/// A null parent makes the table a primary. A failing SelectSource fails the test here
		/// rather than later during a read.
		/// </summary>
		static rpRDDTable Open(rpDataSource oDS, string file, rpRDDTable oParent, __Array aNames)
		{
			var oTable = new rpRDDTable(oDS, "DBFCDX", "", oParent);
			Assert.True(oTable.SelectSource(null, "DBFCDX", file, "", aNames));
			return oTable;
		}

		/// <summary>
		/// PrepareData positions the data source on the first record, SkipNext moves to the next,
		/// and the loop ends on a false return or at EOF. row runs once per record while the data
		/// source stands on it, so it sees that record's field values.
		/// </summary>
		static List<string> Read(rpDataSource oDS, Func<string> row)
		{
			var rows = new List<string>();
			for (bool ok = oDS.PrepareData(false, null); ok && !oDS.EOF; ok = oDS.SkipNext(null))
				rows.Add(row());
			return rows;
		}

		/// <summary>
		/// Finds a section field by its absolute name (Table.Field) and returns its value trimmed;
		/// an unknown name throws, so a misspelt name fails the test instead of quietly giving an
		/// empty string.
		/// </summary>
		static string Value(rpBaseSection oSection, string field)
		{
			__Array aFields = oSection.Fields;
			for (int i = 0; i < (int)ALen(aFields); i++)
			{
				var oField = (rpRDDField)aFields[i];
				if (oField.cAbsName == field) return AllTrim(AsString(oField.Value));
			}
			throw new ArgumentException(field);
		}

		[Fact]
		public void TableFieldsFilterAndSortOrder()
		{
			var oSection = new rpBaseSection();
			var oDS = new rpDataSource(oSection, "");
			oSection.oDataSource = oDS;
			oDS.oPrimary = Open(oDS, people, null, new __Array());
			// RebuildTableList fills the section's Fields from the tables; Fields is read only
			// after this call.
			oDS.RebuildTableList();

			var names = new List<string>();
			__Array aFields = oSection.Fields;
			for (int i = 0; i < (int)ALen(aFields); i++) names.Add(((rpRDDField)aFields[i]).cAbsName);
			// The table part of each name comes from the file name and the field part from the DBF
			// column, both capitalised: column NAME of people.dbf becomes People.Name.
			Assert.Equal(new[] { "People.Id", "People.Name", "People.Age" }, names);

			// the field browser shows a field's values from the first record on
			rpRDDFieldBrowser oBrowser = ((rpRDDField)aFields[1]).Browser;
			Assert.Equal("dora", AllTrim(oBrowser.GetData()));
			oBrowser.Skip();
			Assert.Equal("Anna", AllTrim(oBrowser.GetData()));
			oBrowser.Close();

			oDS.FilterExpression = "People.Age > 30";
			oDS.SortOrderText = "People.Name DESC";
			Assert.Equal("People.Name DESC", oDS.SortOrderText);
			// Age > 30 keeps dora 52, Anna 45 and Bert 33 and drops carl 28. Sorting by name
			// descending puts lower-case 'dora' first, because 'd' sorts after 'B' and 'A'.
			Assert.Equal(new[] { "dora", "Bert", "Anna" }, Read(oDS, () => Value(oSection, "People.Name")));

			oDS.SortOrderText = "People.Age";
			// The filter stays set while the order changes, so ascending age gives Bert 33, Anna
			// 45, dora 52.
			Assert.Equal(new[] { "Bert", "Anna", "dora" }, Read(oDS, () => Value(oSection, "People.Name")));
		}

		[Fact]
		public void ExpressionsReadFieldsAndVariables()
		{
			var oSection = new rpBaseSection();
			var oDS = new rpDataSource(oSection, "");
			oSection.oDataSource = oDS;
			oDS.oPrimary = Open(oDS, people, null, new __Array());
			oDS.RebuildTableList();
			// The variable is tied to the section by its nID. It starts at cIniExp and adds each
			// record's age through cUpdateExp.
			var oVar = new rpVariable(oSection.nID);
			oVar.cName = "Total";
			oVar.cIniExp = "0";
			oVar.cUpdateExp = "Total + People.Age";
			AAdd(oSection.aVars, oVar);
			// InitExpressions compiles the fields and variables so that update expressions and
			// ExpBlk can refer to them; it has to come after the variable is added.
			oSection.InitExpressions(oSection.Fields, ALen(oSection.Fields), oSection.Variables, ALen(oSection.Variables));

			// Each record visited runs the body band's variable updates once, as a printing report
			// would.
			Read(oDS, () => { PririZa.Functions.VariablesUpdate(oSection.aVars, new __Symbol("BODYBAND")); return ""; });
			// 0 + 52 + 45 + 28 + 33 = 158: all four people, since no filter is set.
			Assert.Equal(158, (int)oVar.uValue);
			Assert.Equal(158, (int)Eval(oSection.ExpBlk(null, 0, null, 0, "Total")));

			// an expression that does not compile gives NIL, the compiler's error kept; as a filter the
			// error dialog names it and the report reads every record
			Assert.True(IsNil(oSection.ExpBlk(null, 0, null, 0, "People.Age >")));
			Assert.NotNull(PririZa.Functions.ExpBlkGetLastError());
			// A window to start from: the error dialog opens as another top-level window, and the
			// timer walks the list from here.
			var oAnchor = new CalvaVex.Classmate.cSDI();
			string shown = null;
			// Runs on every 50 ms tick while the modal error dialog's message loop runs. It walks
			// the top-level windows from the first (GetWindow 0, then 2 for each next one), keeps
			// the caption of the dialog's control 101 and cancels the dialog.
			TimerProc fAnswer = (h, m, id, t) =>
			{
				for (void* hTop = W.GetWindow(oAnchor.Handle(), 0); hTop != null; hTop = W.GetWindow(hTop, 2))
				{
					if (!(CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)hTop) is rpErrorDlg oDlg)) continue;
					shown = CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)W.GetDlgItem(hTop, 101)).Caption;
					oDlg.CancelBtn();
					return;
				}
			};
			// The timer has no window, so the callback pointer goes straight to SetTimer. It has
			// to be set before the filter assignment, because that assignment does not return
			// until the dialog closes.
			UIntPtr nTimer = W.SetTimer(null, UIntPtr.Zero, 50, (void*)Marshal.GetFunctionPointerForDelegate(fAnswer));
			oDS.FilterExpression = "People.Age >";
			W.KillTimer(null, nTimer);
			// Keeps the delegate reachable up to here; if it were collected while the timer still
			// held its pointer, a tick would call into freed code.
			GC.KeepAlive(fAnswer);
			Assert.Contains("People.Age >", shown);
			// The rejected filter is dropped, so all four records are read.
			Assert.Equal(4, Read(oDS, () => "").Count);
		}

		[Fact]
		public void ExpressionBuilderChecksTheExpressionItBuilds()
		{
			var oSection = new rpBaseSection();
			var oDS = new rpDataSource(oSection, "");
			oSection.oDataSource = oDS;
			oDS.oPrimary = Open(oDS, people, null, new __Array());
			oDS.RebuildTableList();
			// Owner window of the modal builder dialog; the timer starts its window walk from it.
			var oOwner = new CalvaVex.Classmate.cSDI();

			// the user types a condition and clicks OK: it compiles and gives a logical value
			TimerProc fAnswer = (h, m, id, t) =>
			{
				for (void* hTop = W.GetWindow(oOwner.Handle(), 0); hTop != null; hTop = W.GetWindow(hTop, 2))
				{
					if (!(CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)hTop) is rpExpBuilderDlg oBuilder)) continue;
					oBuilder.ExpEdit.TextValue = "People.Age > 30 .AND. People.Name = 'B'";
					oBuilder.OkBtn();
					return;
				}
			};
			UIntPtr nTimer = W.SetTimer(null, UIntPtr.Zero, 50, (void*)Marshal.GetFunctionPointerForDelegate(fAnswer));
			var oDlg = new rpExpBuilderDlg(oOwner);
			// InitParams shows the builder modally over the section's tables, fields, functions
			// and variables and returns true once OK is accepted; the timer answers it in the
			// meantime.
			bool lOk = oDlg.InitParams("Filter", oSection, "", true, true, 1, true, oSection.Tables, oSection.Fields, PririZa.Functions.GenFunctions(), oSection.Variables, null, true);
			W.KillTimer(null, nTimer);
			GC.KeepAlive(fAnswer);

			Assert.True(lOk);
			Assert.Equal("People.Age > 30 .AND. People.Name = 'B'", oDlg.Expression);
			oDS.FilterExpression = oDlg.Expression;
			// Only Bert is over 30 and also matches 'B': the string = compares 'Bert' to 'B' over
			// the first character only, while dora 52 and Anna 45 fail the name test.
			Assert.Equal(new[] { "Bert" }, Read(oDS, () => Value(oSection, "People.Name")));
		}

		[Fact]
		public void SortOrderDialogSetsTheReportsOrder()
		{
			var oSection = new rpBaseSection();
			var oDS = new rpDataSource(oSection, "");
			oSection.oDataSource = oDS;
			oDS.oPrimary = Open(oDS, people, null, new __Array());
			oDS.RebuildTableList();
			var oOwner = new CalvaVex.Classmate.cSDI();

			// the user picks People.Age, descending, adds it, double-clicks it and clicks OK
			TimerProc fAnswer = (h, m, id, t) =>
			{
				for (void* hTop = W.GetWindow(oOwner.Handle(), 0); hTop != null; hTop = W.GetWindow(hTop, 2))
				{
					if (!(CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)hTop) is rpSortOrderDlg oDlg)) continue;
					((CalvaVex.Classmate.cListBox)CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)W.GetDlgItem(hTop, 102))).CurrentItemNo = 2;
					((CalvaVex.Classmate.cComboBox)CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)W.GetDlgItem(hTop, 107))).CurrentItemNo = 1;
					// The list selection above is item 2, People.Age, counting from 0 after Id and
					// Name; the combo's item 1 yields DESC, as the assert below shows. AddBtn adds
					// that field to the order.
					oDlg.AddBtn();
					W.SendMessage(hTop, 0x0111 /* WM_COMMAND */, (2u /* LBN_DBLCLK */ << 16) | 102u, (int)(IntPtr)W.GetDlgItem(hTop, 102));   // a double-click on the field added: no second entry
					oDlg.OkBtn();
					return;
				}
			};
			UIntPtr nTimer = W.SetTimer(null, UIntPtr.Zero, 50, (void*)Marshal.GetFunctionPointerForDelegate(fAnswer));
			// SetSortOrder shows the dialog modally and returns true when it is closed through OK.
			bool lOk = oDS.SetSortOrder(oOwner);
			W.KillTimer(null, nTimer);
			GC.KeepAlive(fAnswer);

			Assert.True(lOk);
			Assert.Equal("People.Age DESC", oDS.SortOrderText);
			// Descending age gives dora 52, Anna 45, Bert 33, carl 28; all four are read because
			// no filter is set.
			Assert.Equal(new[] { "dora", "Anna", "Bert", "carl" }, Read(oDS, () => Value(oSection, "People.Name")));
		}

		[Fact]
		public void SeekAndWhileOnTheChosenIndex()
		{
			string cdx = Path.Combine(dir, "names.cdx");
			// Builds one compound index file with two tags, NAME on Upper(NAME) and AGE, in a
			// separate work area that is closed before the data source opens the table.
			Assert.True(DBUseArea(true, "DBFCDX", people));
			Assert.True(OrdCreate(cdx, "NAME", "Upper(NAME)"));
			Assert.True(OrdCreate(cdx, "AGE", "AGE"));
			DBCloseArea();
			var oSection = new rpBaseSection();
			var oDS = new rpDataSource(oSection, "");
			oSection.oDataSource = oDS;
			oDS.oPrimary = Open(oDS, people, null, new __Array());
			oDS.RebuildTableList();

			// the index dialog (Menu_SetPrimaryIndex): the user names the index file, picks the tag NAME
			// in the tag dialog and clicks OK
			rpRDDTable oTable = oDS.oPrimary;
			var oOwner = new CalvaVex.Classmate.cSDI();
			// a misspelt index file and OK: the dialog stays open (the user then cancels), no index is taken
			bool lTyped = false, lStayed = false;
			// The first tick types a wrong path and presses OK. If a later tick still finds the
			// index dialog, OK did not close it, so lStayed is set and the dialog is cancelled to
			// let Menu_SetPrimaryIndex return.
			TimerProc fWrong = (h, m, id, t) =>
			{
				for (void* hTop = W.GetWindow(oOwner.Handle(), 0); hTop != null; hTop = W.GetWindow(hTop, 2))
				{
					if (!(CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)hTop) is rpIndexChangeDlg oDlg)) continue;
					if (lTyped) { lStayed = true; oDlg.CancelBtn(); return; }
					lTyped = true;
					((CalvaVex.Classmate.cSingleLineEdit)CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)W.GetDlgItem(hTop, 101))).TextValue = cdx + "x";
					oDlg.OkBtn();
					return;
				}
			};
			UIntPtr nWrong = W.SetTimer(null, UIntPtr.Zero, 50, (void*)Marshal.GetFunctionPointerForDelegate(fWrong));
			oTable.Menu_SetPrimaryIndex(oOwner, new __Array());
			W.KillTimer(null, nWrong);
			GC.KeepAlive(fWrong);
			Assert.True(lStayed);
			// Cancelling leaves the table without an index file.
			Assert.Equal("", oTable.cNtx);

			bool lAsked = false;
			// Each tick looks for the tag dialog first. TagNameBtn opens that dialog modally from
			// inside this callback, so later ticks run within its message loop, pick the row Name
			// in list view 2009 and press OK. lAsked keeps those ticks from filling the index
			// dialog again. Once the tag dialog closes, TagNameBtn returns and OkBtn closes the
			// index dialog.
			TimerProc fAnswer = (h, m, id, t) =>
			{
				for (void* hTop = W.GetWindow(oOwner.Handle(), 0); hTop != null; hTop = W.GetWindow(hTop, 2))
				{
					if (!(CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)hTop) is rpRDDTagDlg oTagDlg)) continue;
					((CalvaVex.Classmate.cListView)CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)W.GetDlgItem(hTop, 2009))).Seek(-1, "Name", true);
					oTagDlg.OkBtn();
					return;
				}
				for (void* hTop = W.GetWindow(oOwner.Handle(), 0); hTop != null && !lAsked; hTop = W.GetWindow(hTop, 2))
				{
					if (!(CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)hTop) is rpIndexChangeDlg oDlg)) continue;
					lAsked = true;
					((CalvaVex.Classmate.cSingleLineEdit)CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)W.GetDlgItem(hTop, 101))).TextValue = cdx;
					oDlg.TagNameBtn();
					oDlg.OkBtn();
				}
			};
			UIntPtr nTimer = W.SetTimer(null, UIntPtr.Zero, 50, (void*)Marshal.GetFunctionPointerForDelegate(fAnswer));
			oTable.Menu_SetPrimaryIndex(oOwner, new __Array());
			W.KillTimer(null, nTimer);
			GC.KeepAlive(fAnswer);
			Assert.Equal(new[] { cdx, "NAME" }, new[] { oTable.cNtx, oTable.cNtxTag });
			// The seek value is matched against Upper(NAME), so 'BERT' lands on Bert; in that
			// tag's order the records run ANNA, BERT, CARL, DORA.
			oTable.SeekExpression = "'BERT'";
			oTable.WhileExpression = "People.Age > 30";
			// The while condition ends the read at the first record that fails it: Bert 33 passes,
			// and carl 28 stops the read.
			Assert.Equal(new[] { "Bert" }, Read(oDS, () => Value(oSection, "People.Name")));
			oTable.WhileExpression = "";
			// Without the while condition, the read runs from the seek position to the end of the
			// tag: Bert, carl, dora.
			Assert.Equal(new[] { "Bert", "carl", "dora" }, Read(oDS, () => Value(oSection, "People.Name")));
		}

		[Fact]
		public void ChildTableFollowsItsParentAsTheRelationDialogSetsIt()
		{
			var oSection = new rpBaseSection();
			var oDS = new rpDataSource(oSection, "");
			oSection.oDataSource = oDS;
			var aNames = new __Array();
			// Orders is the primary and People its child; the same aNames array goes to both opens
			// and later to the relation dialog.
			oDS.oPrimary = Open(oDS, orders, null, aNames);
			var oChild = Open(oDS, people, oDS.oPrimary, aNames);
			// The child is also listed in its parent's aChildTables, besides being given the
			// parent in its constructor, so that RebuildTableList takes the fields of both tables.
			AAdd(oDS.oPrimary.aChildTables, oChild);
			oDS.RebuildTableList();
			Assert.False(oChild.AutoSelectRelation());   // no field of the same name: the first fields

			// the relationship dialog (Menu_SetRelationship): the user sets both sides and clicks OK
			var oOwner = new CalvaVex.Classmate.cSDI();
			TimerProc fAnswer = (h, m, id, t) =>
			{
				for (void* hTop = W.GetWindow(oOwner.Handle(), 0); hTop != null; hTop = W.GetWindow(hTop, 2))
				{
					if (!(CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)hTop) is rpRDDRelationshipDlg oDlg)) continue;
					// Control 101 takes the parent side and control 104 the child side, as
					// cParentExp and cRelationExp show after OK.
					CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)W.GetDlgItem(hTop, 101)).Caption = "Orders.Custid";
					CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)W.GetDlgItem(hTop, 104)).Caption = "People.Id";
					oDlg.OkBtn();
					return;
				}
			};
			UIntPtr nTimer = W.SetTimer(null, UIntPtr.Zero, 50, (void*)Marshal.GetFunctionPointerForDelegate(fAnswer));
			oChild.Menu_SetRelationship(oOwner, aNames);
			W.KillTimer(null, nTimer);
			GC.KeepAlive(fAnswer);
			Assert.Equal(new[] { "People.Id", "Orders.Custid", "0" }, new[] { oChild.cRelationExp, oChild.cParentExp, oChild.cJoinType });

			// Compiles the field expressions of both tables before reading; the count 0 passes no
			// variables.
			oSection.InitExpressions(oSection.Fields, ALen(oSection.Fields), oSection.Variables, 0);

			// Each order finds its customer through CUSTID = ID, in the record order of orders: 4
			// gives Bert, 2 Anna and 1 dora.
			Assert.Equal(new[] { "lamp Bert", "chair Anna", "desk dora" },
				Read(oDS, () => Value(oSection, "Orders.Item") + " " + Value(oSection, "People.Name")));
		}

		[Fact]
		public void DataSourceRoundTripsThroughAnRptFile()
		{
			var oSection = new rpBaseSection();
			var oDS = new rpDataSource(oSection, "");
			oSection.oDataSource = oDS;
			var aNames = new __Array();
			oDS.oPrimary = Open(oDS, orders, null, aNames);
			var oChild = Open(oDS, people, oDS.oPrimary, aNames);
			oChild.cRelationExp = "People.Id";
			oChild.cParentExp = "Orders.Custid";
			AAdd(oDS.oPrimary.aChildTables, oChild);
			// The sort order, filter and unique flag are all set so that the export has each one
			// to write. The filter is set through the field cFilterExp and read back later through
			// FilterExpression.
			oDS.SortOrderText = "People.Name DESC, Orders.Item";
			oDS.cFilterExp = "People.Age < 50";
			oDS.lUniqueSort = true;

			string rpt = Path.Combine(dir, "r.rpt");
			var oOut = new rpFileIO();
			Assert.True(oOut.FileCreate(rpt));
			Assert.True(oSection.ExportCfg(oOut));
			Assert.True(oOut.FileClose());
			// Destroy releases the first section's tables before the file is read into a new
			// section.
			oSection.Destroy(aNames);

			var oRead = new rpBaseSection();
			var oIn = new rpFileIO();
			Assert.True(oIn.FileOpen(rpt, 0u));
			Assert.True(oIn.IsValidFormat);
			// ImportCfg reads the section from the .rpt with both scale values at 1.0, and dir is
			// passed as both of the directories it takes.
			Assert.True(oRead.ImportCfg(oIn, new __VOFloat(1.0, 0, 0), new __VOFloat(1.0, 0, 0), dir, dir, ""));
			oIn.FileClose();

			rpDataSource oDS2 = oRead.oDataSource;
			// A sort key written without a direction comes back with an explicit ASC.
			Assert.Equal("People.Name DESC, Orders.Item ASC", oDS2.SortOrderText);
			Assert.Equal("People.Age < 50", oDS2.FilterExpression);
			Assert.True(oDS2.lUniqueSort);
			var oChild2 = (rpRDDTable)__Usual.ToObject(oDS2.oPrimary.aChildTables[0]);
			// Table paths, aliases and relation expressions all survive the file.
			Assert.Equal(new[] { orders, "Orders", people, "People", "People.Id", "Orders.Custid" },
				new[] { oDS2.oPrimary.cTable, oDS2.oPrimary.cAbsName, oChild2.cTable, oChild2.cAbsName, oChild2.cRelationExp, oChild2.cParentExp });

			// connecting opens the tables again (found beside the report when moved there)
			Assert.True(oRead.Connect2Source(null, dir, dir, new __Array()));
			// 2 fields from orders plus 3 from people.
			Assert.Equal(5, (int)ALen(oRead.Fields));
		}
	
		[Fact]
		public void TableAddedThroughTheDriverAndOpenTableDialogs()
		{
			PririZa.Functions.InitDataSourceList();       // as the designer's start does: the drivers of RpWin.INI, else DBF
			var oSection = new rpBaseSection();
			var oDS = new rpDataSource(oSection, "");
			oSection.oDataSource = oDS;
			var oOwner = new CalvaVex.Classmate.cSDI();

			// the user takes the first driver; the file dialog (the stand-in's setting) gives the table
			TimerProc fAnswer = (h, m, id, t) =>
			{
				for (void* hTop = W.GetWindow(oOwner.Handle(), 0); hTop != null; hTop = W.GetWindow(hTop, 2))
				{
					if (!(CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)hTop) is rpDBDriverDlg oDlg)) continue;
					((CalvaVex.Classmate.cListBox)CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)W.GetDlgItem(hTop, 100))).CurrentItemNo = 0;
					oDlg.OkBtn();
					return;
				}
			};
			// Set before AddTable and cleared right after it, so that no later file dialog
			// receives this path.
			Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", orders);
			UIntPtr nTimer = W.SetTimer(null, UIntPtr.Zero, 50, (void*)Marshal.GetFunctionPointerForDelegate(fAnswer));
			var aNames = new __Array();
			// AddTable with no parent makes the new table the primary, as the assert below checks.
			rpRDDTable oTable = oDS.AddTable(oOwner, "", null, aNames);
			W.KillTimer(null, nTimer);
			GC.KeepAlive(fAnswer);
			Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", null);

			Assert.Same(oTable, oDS.oPrimary);
			// The alias comes from the file name and the table opens through DBFCDX.
			Assert.Equal(new[] { orders, "Orders", "DBFCDX" }, new[] { oTable.cTable, oTable.cAbsName, oTable.cDriver });
			Assert.Equal(new[] { "Orders.Custid", "Orders.Item" }, new[] { ((rpRDDField)oSection.Fields[0]).cAbsName, ((rpRDDField)oSection.Fields[1]).cAbsName });
		}

		[Fact]
		public void DataDictionaryOffersItsTablesAndTheChosenOneOpens()
		{
			string dd = Path.Combine(dir, "report.dd");
			// A [Tables] section whose keys are the names the pick dialog offers. Each value holds
			// a description, a file or table name and a driver, and some entries have a fourth
			// item; the SQL entry is listed but never opened here.
			System.IO.File.WriteAllText(dd, "[Tables]\r\nCustomers=Our customers,people.dbf,DBFCDX\r\nOrders=Open orders,orders.dbf,DBFCDX,RDD\r\nSales=Sales,SALES,SALESDSN,SQL\r\n");
			var oSection = new rpBaseSection();
			// The data source gets the dictionary file, so AddTable offers the dictionary's tables
			// through rpDDTableSelectDlg.
			var oDS = new rpDataSource(oSection, dd);
			oSection.oDataSource = oDS;

			// the user picks the second table of the pick dialog and clicks OK
			var offered = new List<string>();
			var oOwner = new CalvaVex.Classmate.cSDI();
			// Reads every entry of list 100 using LB_GETCOUNT and LB_GETTEXT into a 64-byte buffer
			// with its trailing zeros trimmed, then selects item 1 and presses OK.
			TimerProc fAnswer = (h, m, id, t) =>
			{
				for (void* hTop = W.GetWindow(oOwner.Handle(), 0); hTop != null; hTop = W.GetWindow(hTop, 2))   // the top-level windows
				{
					if (!(CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)hTop) is rpDDTableSelectDlg oDlg)) continue;
					void* hList = W.GetDlgItem(oDlg.Handle(), 100);
					for (int i = 0; i < W.SendMessage(hList, 0x18B /* LB_GETCOUNT */, 0, 0); i++)
					{
						byte[] buf = new byte[64];
						fixed (byte* p = buf) W.SendMessage(hList, 0x189 /* LB_GETTEXT */, (uint)i, (int)(IntPtr)p);
						offered.Add(System.Text.Encoding.Default.GetString(buf).TrimEnd('\0'));
					}
					((CalvaVex.Classmate.cListBox)CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)hList)).CurrentItemNo = 1;
					oDlg.OkBtn();
					return;
				}
			};
			UIntPtr nTimer = W.SetTimer(null, UIntPtr.Zero, 50, (void*)Marshal.GetFunctionPointerForDelegate(fAnswer));
			rpRDDTable oTable = oDS.AddTable(oOwner, "", null, new __Array());
			W.KillTimer(null, nTimer);
			GC.KeepAlive(fAnswer);

			Assert.Equal(new[] { "Customers", "Orders", "Sales" }, offered);
			Assert.Same(oTable, oDS.oPrimary);
			// Item 1 is Orders. Its file, given without a directory, opens as orders.dbf beside
			// the dictionary, with the driver named in the entry.
			Assert.Equal(new[] { orders, "Orders", "DBFCDX" }, new[] { oTable.cTable, oTable.cAbsName, oTable.cDriver });
			// Only the two orders fields are present, because no other table was opened.
			Assert.Equal(2, (int)ALen(oSection.Fields));
		}
	}
}
