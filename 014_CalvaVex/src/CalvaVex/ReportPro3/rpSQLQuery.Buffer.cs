using System;
using Vulcan;
using Vulcan.Internal;
using static VulcanRTFuncs.Functions;
using Win32 = VeltaTro.Functions;

// The query's result set reaches the report through a DBF buffer (nBufferType 2): a temporary table
// (cTable, DBFNTX, laid out by DBFBufferStruct: per column its text "_Na" and its length "_Nb", L2Bin of
// the SQLLEN length, -1 for NULL) that CopyDataBuffer2DBF fills row by row from the bound column buffers.
// The report then reads it as any table (GoTop, SkipNext, EOF) and the fields through SQLC/SQLD/...
namespace CalvaVex.ReportPro3
{
	public partial class rpSQLQuery
	{
		[ClipperCallingConvention(new string[] { "oDataSource", "cDriver", "cTable", "oParent" })]
		public rpSQLQuery(params __Usual[] args) : base(args)
		{
			aFlds = new __Array();
			aUserCols = new __Array();
			aSQLParams = new __Array();
			cUserID = "";
			cPassword = "";
			cSQLUserCols = "";
			cSQLFrom = "";
			cSQLWhere = "";
			cSQLFilter = "";
			cSQLGroupBy = "";
			cSQLHaving = "";
			cSQLUnion = "";
			cSQLOrderBy = "";
			cSQLColDelim = "";
			cTable = "";
		}

		/// <summary>Runs the statement and fills the DBF buffer with its rows; the buffer stands at its first row.</summary>
		public override bool PrepareData(bool lSample, string cSort, bool lUnique)
		{
			_CloseBuffer();
			if (!ExecuteSQLStatement(lSample ? "" : cSort, lUnique))
			{
				return false;
			}
			if (!BindColumns())
			{
				throw oStmt.Error;
			}
			__Array aStruct = DBFBufferStruct;
			if (ALen(aStruct) == 0)
			{
				// no column is used (the report's fields not tagged yet): nothing to buffer, no rows to read
				nBufferType = 1;
				lEOF = true;
				return true;
			}
			cTable = PririZa.Functions.TempFile("DBF");
			DBCreate(cTable, aStruct, "DBFNTX");
			nArea = (int)PririZa.Functions.OpenRDDTable(true, "DBFNTX", cTable, "", false, false, false);
			nBufferType = 2;
			ForceFillBuffer();
			__pushWorkarea(nArea);
			VODBGoTop();
			__popWorkarea();
			nLastRec = 0;
			nChildTables = ALen(aChildTables);
			for (uint nChild = 1; nChild <= nChildTables; nChild++)
			{
				((rpRDDTable)__Usual.ToObject(aChildTables[(int)nChild - 1])).PrepareData(lSample, "", false);
			}
			return true;
		}

		/// <summary>Closes and deletes the DBF buffer of the last run.</summary>
		protected virtual void _CloseBuffer()
		{
			if (nBufferType == 2 && nArea > 0)
			{
				__pushWorkarea(nArea);
				VODBCloseArea();
				__popWorkarea();
				nArea = 0;
			}
			if (!Empty(cTable))
			{
				CalvaVex_Classmate_Function.Functions.cmDeleteFile(cTable);
				CalvaVex_Classmate_Function.Functions.cmDeleteFile(CalvaVex_Classmate_Function.Functions.cmParseAllWoExt(cTable) + ".DBT");
				cTable = "";
			}
			nBufferType = 0;
		}

		/// <summary>Binds the user columns (described by the driver: name, type, 64-bit size) and the used
		/// fields, at their positions in the result, to text buffers of their own.</summary>
		public virtual unsafe bool BindColumns()
		{
			void* hStmt = oStmt.HStatement;
			for (uint nCol = 1; nCol <= nUserCols; nCol++)
			{
				rpSQLField oField = (rpSQLField)aUserCols[(int)nCol - 1];
				byte* pName = stackalloc byte[256];
				short nNameLen = 0, nType = 0, nDec = 0, nNull = 0;
				ulong nSize = 0;
				if (Win32.SQLDescribeCol(hStmt, (ushort)nCol, pName, 256, &nNameLen, &nType, &nSize, &nDec, &nNull) > 1)
				{
					return false;
				}
				oField.cName = Mem2String(pName, (uint)Math.Min((int)nNameLen, 255));
				oField.nODBCType = nType;
				oField.nLength = (int)Math.Min(nSize, 65535UL);
				oField.nDecimals = nDec;
				oField.nPosition = nCol;
				if (!_BindField(hStmt, oField))
				{
					return false;
				}
			}
			for (uint nFld = 1; nFld <= nFlds; nFld++)
			{
				rpSQLField oField = (rpSQLField)aFlds[(int)nFld - 1];
				if (oField.lUsed && !_BindField(hStmt, oField))
				{
					return false;
				}
			}
			return true;
		}

		protected unsafe bool _BindField(void* hStmt, rpSQLField oField)
		{
			oField.AllocBuffers();
			return BrariRo.Functions.SQLSuccess(Win32.SQLBindCol(hStmt, (ushort)oField.nPosition, Win32.SQL_C_CHAR, oField.ptrValue, oField.nBufLen, oField.ptrUsed));
		}

		/// <summary>Appends the row just fetched to the DBF buffer.</summary>
		public virtual unsafe bool CopyDataBuffer2DBF()
		{
			__pushWorkarea(nArea);
			try
			{
				VODBAppend(false);
				uint nDbf = 1;
				for (uint nCol = 1; nCol <= nUserCols; nCol++, nDbf += 2)
				{
					_Buffer2Field((rpSQLField)aUserCols[(int)nCol - 1], nDbf);
				}
				for (uint nFld = 1; nFld <= nFlds; nFld++)
				{
					rpSQLField oField = (rpSQLField)aFlds[(int)nFld - 1];
					if (oField.lUsed)
					{
						_Buffer2Field(oField, nDbf);
						nDbf += 2;
					}
				}
			}
			finally
			{
				__popWorkarea();
			}
			return true;
		}

		protected unsafe void _Buffer2Field(rpSQLField oField, uint nDbf)
		{
			long nLen = *oField.ptrUsed;
			if (nLen == Win32.SQL_NULL_DATA)
			{
				VODBFieldPut(nDbf + 1, L2Bin(-1));
				return;
			}
			nLen = Math.Min(nLen, (long)oField.nBufLen - 1);
			VODBFieldPut(nDbf, Mem2String(oField.ptrValue, (uint)nLen));
			VODBFieldPut(nDbf + 1, L2Bin((int)nLen));
		}

		/// <summary>Puts the DBF buffer's current row back in the column buffers.</summary>
		public virtual unsafe bool CopyDBF2DataBuffer()
		{
			__pushWorkarea(nArea);
			try
			{
				uint nDbf = 1;
				for (uint nCol = 1; nCol <= nUserCols; nCol++, nDbf += 2)
				{
					_Field2Buffer((rpSQLField)aUserCols[(int)nCol - 1], nDbf);
				}
				for (uint nFld = 1; nFld <= nFlds; nFld++)
				{
					rpSQLField oField = (rpSQLField)aFlds[(int)nFld - 1];
					if (oField.lUsed)
					{
						_Field2Buffer(oField, nDbf);
						nDbf += 2;
					}
				}
			}
			finally
			{
				__popWorkarea();
			}
			return true;
		}

		protected unsafe void _Field2Buffer(rpSQLField oField, uint nDbf)
		{
			if (oField.ptrValue == null)
			{
				return;
			}
			__Usual uLen = default(__Usual), uData = default(__Usual);
			VODBFieldGet(nDbf + 1, ref uLen);
			int nLen = Bin2L((string)uLen);
			*oField.ptrUsed = nLen;
			if (nLen >= 0)
			{
				VODBFieldGet(nDbf, ref uData);
				byte[] aData = System.Text.Encoding.Default.GetBytes(Left((string)uData, (uint)nLen));
				int nCopy = Math.Min(aData.Length, oField.nBufLen - 1);
				System.Runtime.InteropServices.Marshal.Copy(aData, 0, (IntPtr)oField.ptrValue, nCopy);
				*((byte*)oField.ptrValue + nCopy) = 0;
			}
		}

		/// <summary>The value of field nFld of the query (RPDSGetField).</summary>
		public override __Usual FieldGet(int nFld)
		{
			for (uint n = 1; n <= ALen(aFlds); n++)
			{
				rpSQLField oField = (rpSQLField)aFlds[(int)n - 1];
				if (oField.FieldId == (uint)nFld)
				{
					return oField.Value;
				}
			}
			return __Usual._NIL;
		}

		/// <summary>Reads back what ExportCfg wrote after the class name: login, clauses, parameters, the
		/// SQL tables, then the table part (rpRDDTable).</summary>
		public override bool ImportCfg(rpFileIO oFileIO)
		{
			oFileIO.Read(2);
			cUserID = oFileIO.Read_Odbc((int)Val(oFileIO.Read(5)));
			cPassword = oFileIO.Read_Odbc((int)Val(oFileIO.Read(5)));
			string[] a = oFileIO.Read((int)Val(oFileIO.Read(10))).Split('\u0001');
			if (a.Length < 14)
			{
				return false;
			}
			cSQLUserCols = a[0];
			lSQLDistinct = a[1] == "Y";
			cSQLFrom = a[2];
			cSQLWhere = a[3];
			cSQLFilter = a[4];
			cSQLGroupBy = a[5];
			cSQLHaving = a[6];
			cSQLUnion = a[7];
			cSQLOrderBy = a[8];
			cSQLColDelim = a[9];
			lNullAsDefault = a[10] == "Y";
			lFromChg = a[11] == "Y";
			lWhereChg = a[12] == "Y";
			lOrderChg = a[13] == "Y";
			uint nKeys = (uint)Val(oFileIO.Read(10));
			ASize(aSQLParams, 0);
			for (uint nKey = 1; nKey <= nKeys; nKey++)
			{
				rpSQLParameter oParam = new rpSQLParameter();
				oParam.ImportCfg(oFileIO);
				AAdd(aSQLParams, oParam);
			}
			if (Val(oFileIO.Read(5)) != 0)
			{
				oFileIO.Read((int)Val(oFileIO.Read(5)));
				oPrimary = new rpSQLTable(this, null);
				oPrimary.ImportCfg(oFileIO);
			}
			oFileIO.Read((int)Val(oFileIO.Read(5)));
			string cBuffer = cTable;
			bool lResult = base.ImportCfg(oFileIO);
			cTable = cBuffer;
			return lResult;
		}
	}
}
