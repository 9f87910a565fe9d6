/*
 * Drives the SQL data source against PostgreSQL tables in the schema rpsql. A static setup runs
 * once per process and prepares the server, the ODBC configuration and the table rows. Each test
 * builds a report section whose primary source is an rpSQLQuery. Answer answers modal dialogs from
 * a timer. Report runs the section's read loop, so rows come back as the report would compute
 * them. Several tests look into the DBF work area that holds the fetched rows, with one value
 * field and one length field per column used.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using CalvaVex.ReportPro3;
using Vulcan;
using Xunit;
using static VulcanRTFuncs.Functions;
using W = VeltaTro.Functions;

namespace CalvaVex.ReportPro3.Sql.Tests
{
	// The SQL data source over tables of its own in the PostgreSQL server that .ci/run starts (started here
	// when it is not running), reached through unixODBC and Debian's PostgreSQL ODBC driver with the DSN
	// "rptest" of an odbc.ini written here (ODBCINI), as the README's commands write it.
	public unsafe class SqlQueryTests : IDisposable
	{
		delegate void TimerProc(void* hWnd, uint uMsg, UIntPtr nID, uint nTime);

		const string Dsn = "rptest";
		/// <summary>
		/// Named by process id, so each process writes its own odbc.ini.
		/// </summary>
		static readonly string Dir = Path.Combine(Path.GetTempPath(), "rpsql-tests-" + Process.GetCurrentProcess().Id);

		/// <summary>
		/// Runs Setup before any test of this class; other classes calling the internal Setup share
		/// the same once-only flag.
		/// </summary>
		static SqlQueryTests()
		{
			Setup();
		}

		static bool lSetup;

		/// <summary>The server started, the odbc.ini written and named (ODBCINI), the tables made anew (once).</summary>
		internal static void Setup()
		{
			if (lSetup)
				return;
			// The flag is set before any work starts, so a setup that fails is not retried by a
			// later call.
			lSetup = true;
			// The server script is reached through a path three levels above the test assembly's
			// directory.
			string root = Path.Combine(Path.GetDirectoryName(typeof(SqlQueryTests).Assembly.Location), "../../..");
			// Waits for the script to exit before anything connects.
			Process.Start(new ProcessStartInfo("bash", "\"" + root + "/stubs/Advantage/start-postgres.sh\"") { UseShellExecute = false }).WaitForExit();
			System.IO.Directory.CreateDirectory(Dir);
			// Two DSNs on the same server: rptest sets BoolsAsChar=0, while rptest2 keeps the
			// driver's default and is kept for the wrong-login test, which needs a connection of
			// its own.
			System.IO.File.WriteAllText(Path.Combine(Dir, "odbc.ini"),
				"[rptest]\nDriver=PostgreSQL ANSI\nServername=127.0.0.1\nPort=54320\nDatabase=postgres\nBoolsAsChar=0\n" +
				"[rptest2]\nDriver=PostgreSQL ANSI\nServername=127.0.0.1\nPort=54320\nDatabase=postgres\n");
			// ODBCINI points unixODBC at this file, so it must be set before the first connect
			// below.
			Environment.SetEnvironmentVariable("ODBCINI", Path.Combine(Dir, "odbc.ini"));

			var oConn = new rpSQLConnection();
			Assert.True(oConn.Connect(Dsn, "postgres", ""));
			// Dropping the schema with CASCADE makes the tables anew on every run. The rows
			// include NULL dates, logicals, timestamps and notes, plus an empty note, for the
			// buffer tests.
			foreach (string sql in new[] {
				"DROP SCHEMA IF EXISTS rpsql CASCADE", "CREATE SCHEMA rpsql",
				"CREATE TABLE rpsql.customers (id integer, name varchar(20), born date, vip boolean, joined timestamp, note varchar(300))",
				"CREATE TABLE rpsql.orders (custid integer, item varchar(12), qty integer)",
				"INSERT INTO rpsql.customers VALUES (1, 'Anna', '1971-03-05', true, '2020-01-02 03:04:05', NULL), (2, 'Bert', NULL, false, NULL, 'x'), (3, 'Carl', '1999-12-31', NULL, NULL, '')",
				"INSERT INTO rpsql.orders VALUES (1, 'lamp', 2), (2, 'chair', 5), (1, 'desk', 1), (3, 'bed', 7)" })
			{
				var oStmt = new rpSQLStatement(oConn);
				// If a statement fails, the driver's error text goes into the assertion message.
				Assert.True(oStmt.Execute(sql, new __Array()), sql + ": " + oStmt.Error.Description);
				oStmt.Close();
			}
			oConn.Close();
		}

		public void Dispose()
		{
			DBCloseAll();
		}

		/// <summary>A report section with an SQL query over the DSN as its data source (not connected yet).</summary>
		static rpSQLQuery NewQuery(out rpBaseSection oSection, string user)
		{
			oSection = new rpBaseSection();
			var oDS = new rpDataSource(oSection, "");
			oSection.oDataSource = oDS;
			// The class DLL must be loaded before CreateInstance can find rpSQLQuery by its
			// symbol. The query is created on the data source with an empty table and alias and
			// then made the primary.
			Assert.True(PririZa.Functions.LoadDataSourceClassDLL("rpSQLQuery"));
			var oQuery = (rpSQLQuery)CreateInstance(String2Symbol("CalvaVex.ReportPro3.rpSQLQuery"), oDS, "", "", __Usual._NIL);
			// The connection logs in as this user; 'nobody' in the login test makes the login
			// fail.
			oQuery.cUserID = user;
			oDS.oPrimary = oQuery;
			return oQuery;
		}

		/// <summary>Runs fAnswer on the first top-level window of type T while fAction runs (a modal dialog).</summary>
		internal static void Answer<T>(Action fAction, Action<T> fAnswer) where T : class
		{
			var oAnchor = new CalvaVex.Classmate.cSDI();
			// done makes the answer run only once, because later ticks skip the walk; the final
			// assert fails the test if the dialog never appeared.
			bool done = false;
			TimerProc fTimer = (h, m, id, t) =>
			{
				for (void* hTop = W.GetWindow(oAnchor.Handle(), 0); hTop != null && !done; hTop = W.GetWindow(hTop, 2))
				{
					if (CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)hTop) is T oDlg)
					{
						done = true;
						fAnswer(oDlg);
					}
				}
			};
			UIntPtr nTimer = W.SetTimer(null, UIntPtr.Zero, 50, (void*)Marshal.GetFunctionPointerForDelegate(fTimer));
			// fAction blocks inside the dialog's modal loop, and the timer ticks run there.
			fAction();
			W.KillTimer(null, nTimer);
			GC.KeepAlive(fTimer);
			Assert.True(done);
		}

		/// <summary>
		/// Reads an instance field by name through reflection, private fields included, to reach
		/// dialog controls kept in fields; a wrong name gives a null FieldInfo and throws.
		/// </summary>
		static T Field<T>(object o, string name) =>
			(T)o.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).GetValue(o);

		/// <summary>
		/// cExp is an expression that is evaluated for the parameter's value; MINQTY's '1 + 1' acts
		/// as 2.
		/// </summary>
		internal static rpSQLParameter Param(string name, string exp)
		{
			var oParam = new rpSQLParameter();
			oParam.cName = name;
			oParam.cExp = exp;
			return oParam;
		}

		[Fact]
		public void QueryBuiltInTheDialogsShowsTheStatementOfTheClauseBuilders()
		{
			var oQuery = NewQuery(out var oSection, "postgres");
			var aNames = new __Array();
			var tables = new System.Collections.Generic.List<string>();
			// SelectSource with no table name opens the tables dialog; the answer copies its list
			// and picks rpsql.customers.
			Answer<rpSQLTablesDlg>(() => Assert.True(oQuery.SelectSource(null, Dsn, "", "", aNames)), oDlg =>
			{
				var oList = Field<CalvaVex.Classmate.cListBox>(oDlg, "oDCTablesListBox");
				for (int i = 0; i < oList.ItemCount; i++) tables.Add(oList.GetItemText(i));
				oList.CurrentItemNo = tables.IndexOf("rpsql.customers");
				oDlg.OkBtn();
			});
			Assert.Contains("rpsql.orders", tables);
			// Adding orders under customers sets a relation by itself. Each side is stored as the
			// SQL column before the semicolon and the field name after it.
			rpSQLTable oOrders = oQuery.AddSQLTable(null, oQuery.oPrimary, "rpsql.orders", "orders", aNames);
			Assert.Equal("id;Id", oOrders.cParentExp);
			Assert.Equal("custid;Custid", oOrders.cRelationExp);
			// Names and aliases are quoted with the column delimiter, and the relation goes into
			// the WHERE clause of a plain comma join.
			Assert.Equal("\"rpsql\".\"customers\" \"Customers\", \"rpsql\".\"orders\" \"Orders\"", oQuery.cSQLFrom);
			Assert.Equal("\"Customers\".\"id\" = \"Orders\".\"custid\"", oQuery.cSQLWhere);

			// P1, with the value 3, is added before the dialog opens, so that P1 in the typed
			// filter becomes a marker.
			AAdd(oQuery.aSQLParams, Param("P1", "3"));
			string shown = null;
			Answer<rpSQLSelectDlg>(() => oQuery.Menu_SetSQL(__Usual._NIL, aNames), oDlg =>
			{
				var oTab = Field<rpSQLSelectTab>(oDlg, "oTPRPSQLSELECTTAB");
				oTab.oDCFilterEdit.TextValue = "\"Orders\".\"qty\" < P1 or \"Customers\".\"name\" = 'P1'";
				oTab.oDCSortEdit.TextValue = "\"Customers\".\"name\"";
				W.SendMessage((void*)Field<CalvaVex.Classmate.cTabControl>(oDlg, "oDCTabControl").Handle(), 0x1330, 2, 0);   // the user picks the SQL tab
				shown = Field<rpSQLShowSQLTab>(oDlg, "oTPRPSQLSHOWSQLTAB").oDCSQLEdit.TextValue;
				oDlg.OkBtn();
			});
			// The relation and the user filter are joined with AND, each in parentheses. The P1
			// outside quotes became ?, while the quoted 'P1' stayed as text.
			Assert.Equal("SELECT * \r\nFROM \"rpsql\".\"customers\" \"Customers\", \"rpsql\".\"orders\" \"Orders\" " +
				"\r\nWHERE (\"Customers\".\"id\" = \"Orders\".\"custid\") \r\nAND (\"Orders\".\"qty\" < ? or \"Customers\".\"name\" = 'P1') " +
				"\r\nORDER BY \"Customers\".\"name\"", shown);
			Assert.Equal("\"Customers\".\"name\"", oQuery.cSQLOrderBy);
			Assert.Equal("P1", ((rpSQLParameter)__Usual.ToObject(oQuery.aSQLParams[0])).cName);
		}

		/// <summary>Customers joined with their orders of at least MINQTY (a parameter: 1 + 1) pieces, by quantity.</summary>
		static rpSQLQuery OrdersQuery(out rpBaseSection oSection, __Array aNames)
		{
			// Customers is the primary and orders its child. The filter names the parameter in
			// lower case and still matches MINQTY.
			var oQuery = NewQuery(out oSection, "postgres");
			Assert.True(oQuery.SelectSource(null, Dsn, "rpsql.customers", "customers", aNames));
			oQuery.AddSQLTable(null, oQuery.oPrimary, "rpsql.orders", "orders", aNames);
			AAdd(oQuery.aSQLParams, Param("MINQTY", "1 + 1"));
			oQuery.cSQLFilter = "\"Orders\".\"qty\" >= minqty";
			oQuery.cSQLOrderBy = "\"Orders\".\"qty\"";
			return oQuery;
		}

		/// <summary>The rows a report over the section reads: the fields of its expression, as the report evaluates them.</summary>
		internal static System.Collections.Generic.List<string> Report(rpBaseSection oSection, string exp)
		{
			rpDataSource oDS = oSection.oDataSource;
			oDS.RebuildTableList();
			__Array aFlds = oSection.Fields;
			// The used flags are cleared and then set again only for the fields that exp names, so
			// only those columns are fetched into the DBF buffer; RebuildTableList above fills
			// Fields first.
			BrariRo.Functions.SetSQLFieldUsedFlag(aFlds, false);
			PririZa.Functions.TagUsedFields(aFlds, ALen(aFlds), exp);
			oSection.InitExpressions(aFlds, ALen(aFlds), oSection.Variables, ALen(oSection.Variables));
			// The block is compiled against the same field list it was tagged from and evaluated
			// once per record.
			__Usual bExp = oSection.ExpBlk(aFlds, ALen(aFlds), null, 0, exp);
			var rows = new System.Collections.Generic.List<string>();
			for (bool ok = oDS.PrepareData(false, null); ok && !oDS.EOF; ok = oDS.SkipNext(null))
				rows.Add(AllTrim((string)Eval(bExp)));
			return rows;
		}

		const string RowExp = "Trim(Customers.Name) + ' ' + Trim(Orders.Item) + ' ' + DToS(Customers.Born) + ' ' + IIf(Customers.Vip, 'T', 'F') + ' ' + Str(Orders.Qty, 1)";

		[Fact]
		public void QueryRowsFeedTheReportFieldsThroughTheDbfBuffer()
		{
			var aNames = new __Array();
			var oQuery = OrdersQuery(out var oSection, aNames);
			// qty >= 2 drops desk (qty 1), and ordering by quantity gives lamp 2, chair 5, bed 7.
			// Bert's NULL birth date makes DToS return eight blanks, hence the gap after chair,
			// and Carl's NULL vip reads as false.
			Assert.Equal(new[] { "Anna lamp 19710305 T 2", "Bert chair          F 5", "Carl bed 19991231 F 7" }, Report(oSection, RowExp));
			// the buffer: per column used its text and its length (L2Bin, -1 for NULL)
			Assert.Equal(-1, Bin2L((string)CalvaVex.ReportPro3.Sql.Tests.SqlQueryTests.BufferField(oQuery, 2, "_3b")));
			oSection.Destroy(aNames);
		}

		/// <summary>
		/// Switches to the query's work area, goes to record nRec, reads the field by name and then
		/// returns to the previous work area.
		/// </summary>
		internal static __Usual BufferField(rpSQLQuery oQuery, int nRec, string name)
		{
			__pushWorkarea(oQuery.nArea);
			VODBGoTo(nRec);
			__Usual u = FieldGet(FieldPos(name));
			__popWorkarea();
			return u;
		}

		[Fact]
		public void ClausesOfOuterJoinsAndParameterMarkers()
		{
			var oQuery = NewQuery(out var oSection, "postgres");
			var oA = new rpSQLTable(oQuery, null) { cTable = "s.a", cAlias = "A" };
			// Two column pairs are joined with the operators = and <, paired in order. cJoinType
			// "4" gives a LEFT OUTER JOIN that carries the conditions in ON.
			var oB = new rpSQLTable(oQuery, oA) { cTable = "s.b", cAlias = "B", cRelationExp = "x,y;X, Y", cParentExp = "p,q;P, Q", cRelOp = "=,<", cJoinType = "4" };
			AAdd(oA.aChildTables, oB);
			Assert.Equal("\"s\".\"a\" \"A\" LEFT OUTER JOIN \"s\".\"b\" \"B\" ON (\"A\".\"p\" = \"B\".\"x\" and \"A\".\"q\" < \"B\".\"y\")", BrariRo.Functions.CreateFromClause(oA, "\""));
			// An outer join keeps its conditions in ON, so the WHERE part is empty.
			Assert.Equal("", BrariRo.Functions.CreateTableWhereClause(oA, "\""));
			// Join type "1" lists the tables with commas and moves the conditions into WHERE; the
			// empty delimiter leaves the names unquoted.
			oB.cJoinType = "1";
			Assert.Equal("s.a A, s.b B", BrariRo.Functions.CreateFromClause(oA, ""));
			Assert.Equal("A.p = B.x and A.q < B.y", BrariRo.Functions.CreateTableWhereClause(oA, ""));

			var aIn = new __Array(Param("P1", ""), Param("When", ""));
			var aOut = new __Array();
			// A marker replaces a whole parameter name, in any case, outside quotes: p1 and WHEN
			// become ?, while P10 and the quoted 'P1 when' stay as they are. aOut gets one entry
			// per marker in order, so P1 appears twice.
			Assert.Equal("a = ? and b = 'P1 when' or c >= ? or P10 = ?", BrariRo.Functions.CreateSQLFilter("a = p1 and b = 'P1 when' or c >= WHEN or P10 = P1", aIn, aOut));
			Assert.Equal(new[] { "P1", "When", "P1" }, new[] { ((rpSQLParameter)__Usual.ToObject(aOut[0])).cName, ((rpSQLParameter)__Usual.ToObject(aOut[1])).cName, ((rpSQLParameter)__Usual.ToObject(aOut[2])).cName });
		}

		[Fact]
		public void ParameterValuesAndTheBufferOfNullsDatesTimestampsAndLogicals()
		{
			// a date, a string, a logical and a number as parameters (values with their 64-bit lengths)
			var oConn = new rpSQLConnection();
			Assert.True(oConn.Connect(Dsn, "postgres", ""));
			var oStmt = new rpSQLStatement(oConn);
			// The four parameters bind in order: born before 1980, name not Bert, vip true, id
			// below 10. Only Anna meets all four; Bert's NULL birth date and Carl's 1999 date
			// fail.
			Assert.True(oStmt.Execute("SELECT name FROM rpsql.customers WHERE born < ? AND name <> ? AND vip = ? AND id < ?",
				new __Array(SToD("19800101"), "Bert", true, 10)), oStmt.Error.Description);
			var oCol = new rpSQLResultCol();
			Assert.True(oCol.Bind(oStmt, 1));
			// 0 is SQL_SUCCESS for the single row, and 100 is SQL_NO_DATA after it.
			Assert.Equal(0, (int)W.SQLFetch(oStmt.HStatement));
			Assert.Equal("Anna", (string)oCol.GetValue(false));
			Assert.Equal(100, (int)W.SQLFetch(oStmt.HStatement));
			oCol.Destroy();
			oStmt.Close();
			oConn.Close();

			// a user column (described by the driver) and the columns of each kind in the DBF buffer
			var aNames = new __Array();
			var oQuery = NewQuery(out var oSection, "postgres");
			Assert.True(oQuery.SelectSource(null, Dsn, "rpsql.customers", "customers", aNames));
			// A column computed by the server; it comes first in the buffer as _u1.
			oQuery.cSQLUserCols = "upper(\"Customers\".\"name\")";
			oQuery.cSQLOrderBy = "\"Customers\".\"id\"";
			Assert.Equal(3, Report(oSection, "DToS(Customers.Born) + Left(Customers.Joined, 10) + IIf(Customers.Vip, 'T', 'F') + Customers.Note").Count);
			var aStruct = oQuery.DBFBufferStruct;
			// Only the columns used appear, each as a value field a and a length field b: born is
			// column 3, vip 4, joined 5 and note 6, all after the user column.
			Assert.Equal("_u1a M 10 _u1b C 4 _3a C 11 _3b C 4 _4a C 2 _4b C 4 _5a C 27 _5b C 4 _6a M 10 _6b C 4",
				string.Join(" ", System.Linq.Enumerable.Range(0, (int)ALen(aStruct)).Select(i => { var a = (__Array)aStruct[i]; return (string)a[0] + " " + (string)a[1] + " " + ((int)a[2]).ToString(); })));
			__Usual nArea = oQuery.nArea;
			__pushWorkarea(nArea); VODBGoTop(); __popWorkarea();
			// The position arguments count fields of that structure: 1 is _u1a, 3 is _3a (born), 5
			// is _4a (vip), 7 is _5a (joined) and 9 is _6a (note).
			Assert.Equal("ANNA", AllTrim((string)BrariRo.Functions.SQLC(nArea, 1, 255)));
			Assert.Equal(new object[] { "19710305", "20200102", true, "" }, new object[] { DToS((__VODate)BrariRo.Functions.SQLD(nArea, 3, 10)), DToS((__VODate)BrariRo.Functions.SQLTS(nArea, 7, 26)), (bool)BrariRo.Functions.SQLBIT(nArea, 5, 1), AllTrim((string)BrariRo.Functions.SQLC(nArea, 9, 300)) });
			__pushWorkarea(nArea); VODBSkip(1); __popWorkarea();
			// In Bert's row the NULL date reads as empty, the NULL timestamp as 0, the logical as
			// false and the note as 'x'.
			Assert.Equal(new object[] { "        ", 0, false, "x" }, new object[] { DToS((__VODate)BrariRo.Functions.SQLD(nArea, 3, 10)), (int)BrariRo.Functions.SQLTS(nArea, 7, 26), (bool)BrariRo.Functions.SQLBIT(nArea, 5, 1), AllTrim((string)BrariRo.Functions.SQLC(nArea, 9, 300)) });
			oSection.Destroy(aNames);
		}

		[Fact]
		public void ConnectAndAWrongLoginShowsTheOdbcError()
		{
			var oQuery = NewQuery(out var oSection, "postgres");
			Assert.True(oQuery.SelectSource(null, Dsn, "rpsql.customers", "", new __Array()));
			// SelectSource with a table name connects without showing a dialog.
			Assert.True(oQuery.Connected);
			Assert.Equal(Dsn, oQuery.cDriver);
			// The column delimiter is the double quote that the clause builders above quote with.
			Assert.Equal("\"", oQuery.cSQLColDelim);
			oQuery.Close(new __Array(), true);

			// the server trusts local logins (start-postgres.sh: --auth=trust), so it is the user that is wrong
			// (on a DSN of its own: a connection open to a data source is shared by the queries on it)
			var oWrong = NewQuery(out oSection, "nobody");
			string shown = null;
			Answer<rpErrorDlg>(() => Assert.False(oWrong.SelectSource(null, "rptest2", "rpsql.customers", "", new __Array())),
				oDlg => { shown = CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)W.GetDlgItem((void*)oDlg.Handle(), 101)).Caption; oDlg.CancelBtn(); });
			// The server's ODBC error text reaches control 101 of the error dialog.
			Assert.Contains("role \"nobody\" does not exist", shown);
		}
	}
}
