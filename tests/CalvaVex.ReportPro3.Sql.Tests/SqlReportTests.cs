using System;
using System.IO;
using System.Linq;
using System.Text;
using CalvaVex.Classmate;
using CalvaVex.ReportPro3;
using Vulcan;
using Vulcan.VO;
using Xunit;
using static VulcanRTFuncs.Functions;
using W = VeltaTro.Functions;

namespace CalvaVex.ReportPro3.Sql.Tests
{
	// A report (012) whose body lists the rows of an SQL query: printed onto the stand-in printer (its pages are the
	// .emf files of WIN32STUB_PRINTER_DIR) and previewed, the rows read back from the pages' text; saved to an .rpt
	// file and opened again: the query comes back, connects and reads the same rows.
	public unsafe class SqlReportTests : IDisposable
	{
		readonly string cDir = Path.Combine(Path.GetTempPath(), "sqlreport-tests-" + Guid.NewGuid().ToString("N"));
		static bool lInit;

		public SqlReportTests()
		{
			System.IO.Directory.CreateDirectory(cDir);
			Environment.SetEnvironmentVariable("WIN32STUB_PRINTER_DIR", cDir);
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
			Environment.SetEnvironmentVariable("WIN32STUB_PRINTER_DIR", null);
			System.IO.Directory.Delete(cDir, true);
		}

		/// <summary>A report whose body band lists the rows of customers joined with their orders of at least MINQTY (1 + 1) pieces.</summary>
		rpReport OrdersReport()
		{
			SqlQueryTests.Setup();
			var oReport = new GuardedReport();
			oReport.cRptFile = Path.Combine(cDir, "Orders.rpt");
			var oSection = new rpSection(new __Usual[] { oReport, 7 });
			AAdd(oReport.aSections, oSection);
			var oDS = new rpDataSource(oSection, "");
			oSection.oDataSource = oDS;
			var aNames = new __Array();
			var oQuery = (rpSQLQuery)CreateInstance(String2Symbol("CalvaVex.ReportPro3.rpSQLQuery"), oDS, "", "", __Usual._NIL);
			oQuery.cUserID = "postgres";
			oDS.oPrimary = oQuery;
			Assert.True(oQuery.SelectSource(null, "rptest", "rpsql.customers", "customers", aNames));
			oQuery.AddSQLTable(null, oQuery.oPrimary, "rpsql.orders", "orders", aNames);
			AAdd(oQuery.aSQLParams, SqlQueryTests.Param("MINQTY", "1 + 1"));
			oQuery.cSQLFilter = "\"Orders\".\"qty\" >= minqty";
			oQuery.cSQLOrderBy = "\"Orders\".\"qty\"";
			oDS.RebuildTableList();
			rpBand oBody = Enumerable.Range(0, (int)ALen(oSection.aBands)).Select(i => (rpBand)__Usual.ToObject(oSection.aBands[i])).First(b => b.nBandType == 500);
			var oField = new rpField(oBody, new cPoint(0, 0), new cDimension(4320, 300));
			oField.Expression = "Trim(Customers.Name) + ' ' + Trim(Orders.Item)";
			oBody.AddDrawObject(oField);
			return oReport;
		}

		// the text of the EMR_EXTTEXTOUTW records of a page's metafile (an .emf file's bytes), '|' after each
		static string PageText(byte[] b)
		{
			var sText = new StringBuilder();
			for (int nOff = 0; nOff + 8 <= b.Length;)
			{
				uint nType = BitConverter.ToUInt32(b, nOff), nSize = BitConverter.ToUInt32(b, nOff + 4);
				if (nType == 84)
				{
					int nChars = BitConverter.ToInt32(b, nOff + 44), nStart = BitConverter.ToInt32(b, nOff + 48);
					sText.Append(Encoding.Unicode.GetString(b, nOff + nStart, 2 * nChars)).Append('|');
				}
				if (nType == 14 || nSize < 8) break;
				nOff += (int)nSize;
			}
			return sText.ToString();
		}

		string[] Pages() => System.IO.Directory.GetFiles(cDir, "*.emf").OrderBy(f => f).ToArray();

		// A report that ends after 20 pages: a report whose print does not end fails the test instead of filling the disk.
		class GuardedReport : rpReport
		{
			public GuardedReport() : base(new __Usual[0]) { }
			public override int PrintSetPage(int nPageNo) => nPageNo > 20 ? -2 : base.PrintSetPage(nPageNo);
		}

		// Runs the thread's messages until the printer is idle again (its print window starts the job from a timer).
		static void PrintAndWait(rpReport oReport)
		{
			_winMSG sMsg;
			DateTime dEnd = DateTime.Now.AddSeconds(20);
			while (oReport.oPrinter.Mode != cPrinter.PM_IDLE && DateTime.Now < dEnd)
			{
				while (W.PeekMessage(&sMsg, null, 0, 0, 1))
				{
					W.TranslateMessage(&sMsg);
					W.DispatchMessage(&sMsg);
				}
				System.Threading.Thread.Sleep(10);
			}
		}

		[Fact]
		public void AReportOverTheQueryPrintsAndPreviewsItsRows()
		{
			rpReport oReport = OrdersReport();
			Assert.True(oReport.Print());
			PrintAndWait(oReport);
			string[] aPages = Pages();
			Assert.Single(aPages);
			Assert.Equal("Anna lamp|Bert chair|Carl bed|", PageText(System.IO.File.ReadAllBytes(aPages[0])));

			Assert.True(oReport.Preview());             // the preview records the pages it shows (the query is run again)
			PrintMetaPage* sPage = oReport.oPrinter._GetMetaPage(1);
			Assert.True(sPage != null);
			var b = new byte[W.GetEnhMetaFileBits(sPage->hMetaFile, 0, null)];
			fixed (byte* p = b) W.GetEnhMetaFileBits(sPage->hMetaFile, (uint)b.Length, p);
			Assert.Equal("Anna lamp|Bert chair|Carl bed|", PageText(b));
			Assert.True(oReport.oPrinter._GetMetaPage(2) == null);
			oReport.oPrinter.Terminate();
			oReport.Close();
		}

		[Fact]
		public void ReportWithAnSqlQueryComesBackFromItsFile()
		{
			rpReport oReport = OrdersReport();
			Assert.True(oReport.WriteRpt2File(oReport.cRptFile));
			oReport.Close();

			var oLoaded = new rpReport(new __Usual[0]);
			Assert.True(oLoaded._LoadReport(Path.Combine(cDir, "Orders.rpt"), ""));
			var oSection2 = (rpSection)__Usual.ToObject(oLoaded.aSections[0]);
			var oQuery2 = Assert.IsType<rpSQLQuery>(oSection2.oDataSource.oPrimary);
			var oParam = (rpSQLParameter)__Usual.ToObject(oQuery2.aSQLParams[0]);
			var oOrders = (rpSQLTable)__Usual.ToObject(oQuery2.oPrimary.aChildTables[0]);
			Assert.Equal(new[] { "rptest", "\"Orders\".\"qty\" >= minqty", "\"Orders\".\"qty\"", "MINQTY", "1 + 1", "rpsql.customers", "rpsql.orders", "custid;Custid", "id;Id", "=" },
				new[] { oQuery2.cDriver, oQuery2.cSQLFilter, oQuery2.cSQLOrderBy, oParam.cName, oParam.cExp, oQuery2.oPrimary.cTable, oOrders.cTable, oOrders.cRelationExp, oOrders.cParentExp, oOrders.cRelOp });
			Assert.Equal("\"Customers\".\"id\" = \"Orders\".\"custid\"", oQuery2.cSQLWhere);
			Assert.True(oLoaded.Connect2Source());     // logs in again with the login kept in the report
			Assert.Equal(new[] { "Anna lamp", "Bert chair", "Carl bed" }, SqlQueryTests.Report(oSection2, "Trim(Customers.Name) + ' ' + Trim(Orders.Item)"));
			oLoaded.Close();
		}
	}
}
