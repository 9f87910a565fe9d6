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
	// A report (012) whose body lists the rows of an SQL query, saved to an .rpt file and opened again: the query
	// comes back, connects and reads the same rows.
	public unsafe class SqlReportTests : IDisposable
	{
		readonly string cDir = Path.Combine(Path.GetTempPath(), "sqlreport-tests-" + Guid.NewGuid().ToString("N"));
		static bool lInit;

		public SqlReportTests()
		{
			System.IO.Directory.CreateDirectory(cDir);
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
			System.IO.Directory.Delete(cDir, true);
		}

		[Fact]
		public void ReportWithAnSqlQueryComesBackFromItsFile()
		{
			SqlQueryTests.Setup();
			var oReport = new rpReport(new __Usual[0]);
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
