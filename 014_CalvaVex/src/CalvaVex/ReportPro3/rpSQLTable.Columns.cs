/*
 * Lists a table's columns once by asking the data source's catalogue, turns each catalogue row
 * into a field named after the table's absolute name, and keeps these fields for every later
 * request. It also reads the table's saved part of a report back, building the child tables
 * recursively in the same way. ImportCfg sets cTable, which AddFields2List later splits into
 * schema and table name.
 */
using System;
using Vulcan;
using Vulcan.Internal;
using RT = VulcanRTFuncs.Functions;

namespace CalvaVex.ReportPro3
{
	// A table of the query: its columns (asked of the data source with SQLColumns once) as rpSQLFields
	// named Table.Column, and its part of a saved report read back.
	public partial class rpSQLTable
	{
		/// <summary>
		/// Null until the first AddFields2List call, so the catalogue is queried only once per
		/// table object.
		/// </summary>
		protected __Array aSQLFlds;

		/// <summary>
		/// The base table name is empty here; cTable is filled by ImportCfg.
		/// </summary>
		public rpSQLTable(rpSQLQuery oSQLQuery, rpSQLTable oParent) : base(oSQLQuery.oDataSource, oSQLQuery.cDriver, "", oParent)
		{
			this.oSQLQuery = oSQLQuery;
			this.cAlias = "";
			this.cRelOp = "";
		}

		public override bool AddFields2List(__Array aList)
		{
			if (aSQLFlds == null)
			{
				aSQLFlds = new __Array();
				rpSQLResultSet oCols = new rpSQLResultSet(oSQLQuery.oConnection);
				// Splits at the last dot: "a.b.c" gives schema "a.b" and table "c"; with no dot
				// nDot is -1, so the schema is null and Substring(0) is the whole name.
				int nDot = cTable.LastIndexOf('.');
				if (oCols.ExecuteColumns(nDot < 0 ? null : cTable.Substring(0, nDot), cTable.Substring(nDot + 1)))
				{
					uint nField = 0;
					// ExecuteColumns has already fetched the first row; Eof turns true once Skip
					// passes the last one.
					while (!oCols.Eof)
					{
						string cColumn = RT.AllTrim((string)oCols.FieldGet(4));
						rpSQLField oField = new rpSQLField(this, cColumn, cAbsName + "." + RT.Proper(cColumn));
						// Ids count from 1 in catalogue order, and the query's FieldGet finds
						// fields by this id.
						oField.FieldId = ++nField;
						oField.nODBCType = (short)(int)oCols.FieldGet(5);
						// A NIL size or decimal count becomes 0.
						oField.nLength = RT.IsNil(oCols.FieldGet(7)) ? 0 : (int)oCols.FieldGet(7);
						oField.nDecimals = RT.IsNil(oCols.FieldGet(9)) ? 0 : (int)oCols.FieldGet(9);
						RT.AAdd(aSQLFlds, oField);
						oCols.Skip(1);
					}
				}
				// If ExecuteColumns fails, aSQLFlds stays empty but not null, so the catalogue is
				// not asked again.
				oCols.Close();
			}
			uint nLen = RT.ALen(aSQLFlds);
			for (uint n = 1; n <= nLen; n++)
			{
				RT.AAdd(aList, aSQLFlds.__GetElement((int)n - 1));
			}
			return true;
		}

		/// <summary>Reads back what ExportCfg wrote after the class name, with the child tables.</summary>
		public override bool ImportCfg(rpFileIO oFileIO)
		{
			oFileIO.Read(2);
			string[] aData = oFileIO.Read((int)RT.Val(oFileIO.Read(10))).Split('\u0001');
			this.cTable = aData[0];
			this.cAbsName = aData[1];
			this.cAlias = aData[2];
			this.cOrgName = aData[3];
			this.cJoinType = aData[4];
			this.cRelationExp = aData[5];
			this.cParentExp = aData[6];
			this.cRelOp = aData[7];
			uint nChildren = (uint)RT.Val(oFileIO.Read(5));
			for (uint n = 1; n <= nChildren; n++)
			{
				// A length-prefixed text ahead of each child is read and discarded before the
				// child reads its own record.
				oFileIO.Read((int)RT.Val(oFileIO.Read(5)));
				rpSQLTable oChild = new rpSQLTable(oSQLQuery, this);
				oChild.ImportCfg(oFileIO);
				RT.AAdd(this.aChildTables, oChild);
			}
			return true;
		}
	}
}
