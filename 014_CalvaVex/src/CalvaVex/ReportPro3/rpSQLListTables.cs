using System;
using Vulcan;
using Vulcan.Internal;
using RT = VulcanRTFuncs.Functions;
using Win32 = VeltaTro.Functions;
using SqlFuncs = BrariRo.Functions;

namespace CalvaVex.ReportPro3
{
	// A result set of the ODBC catalogue or of a statement: its columns bound as it starts, one row fetched
	// at a time (Skip), the ghost record (all NULL, Eof) after the last.
	public partial class rpSQLResultSet
	{
		public static implicit operator __Usual(rpSQLResultSet o) { return __Usual.op_Implicit((object)o); }

		/// <summary>Binds the columns of the statement's result and fetches the first row.</summary>
		protected virtual unsafe bool _InitColumns(short nResult)
		{
			_DestroyCols();
			RT.ASize(aCols, 0);
			nCols = 0;
			if (!SqlFuncs.SQLSuccess(nResult))
			{
				LBOF = LEOF = true;
				return false;
			}
			short nCount = 0;
			Win32.SQLNumResultCols(oStatement.HStatement, &nCount);
			for (uint i = 1; i <= (uint)nCount; i++)
			{
				rpSQLResultCol oCol = new rpSQLResultCol();
				oCol.Bind(oStatement, i);
				RT.AAdd(aCols, oCol);
			}
			nCols = (uint)nCount;
			LBOF = true;
			LEOF = false;
			nLastRow = 0;
			Skip(1);
			LBOF = nLastRow <= 1;
			return true;
		}

		/// <summary>Fetches the next rows (forward only).</summary>
		public override unsafe bool Skip(int nSkip)
		{
			for (int i = 0; i < nSkip; i++)
			{
				if (LEOF)
				{
					return false;
				}
				if (!SqlFuncs.SQLSuccess(Win32.SQLFetch(oStatement.HStatement)))
				{
					_GotoGhostRecord();
					return false;
				}
				_FetchData();
				nLastRow++;
			}
			return true;
		}

		/// <summary>The columns of a table (SQLColumns: 4 name, 5 ODBC type, 7 size, 9 decimals).</summary>
		public virtual unsafe bool ExecuteColumns(string cSchema, string cTable)
		{
			__Psz pSchema = cSchema == null ? (__Psz)IntPtr.Zero : RT.StringAlloc(cSchema);
			__Psz pTable = RT.StringAlloc(cTable);
			short nResult = Win32.SQLColumns(oStatement.HStatement, null, 0, pSchema, (short)(cSchema == null ? 0 : cSchema.Length), pTable, (short)cTable.Length, null, 0);
			if (cSchema != null)
			{
				RT.MemFree((void*)pSchema);
			}
			RT.MemFree((void*)pTable);
			return _InitColumns(nResult);
		}
	}

	/// <summary>The tables of a data source (SQLTables: 1 catalogue, 2 schema, 3 name, 4 type).</summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class rpSQLListTables : rpSQLResultSet
	{
		public rpSQLListTables(params __Usual[] args) : base(args)
		{
		}

		/// <summary>Lists the tables matching catalogue, schema, name and type (NIL: all).</summary>
		public virtual unsafe bool Execute(__Usual cCatalog, __Usual cSchema, __Usual cTable, __Usual cType)
		{
			__Usual[] aArgs = { cCatalog, cSchema, cTable, cType };
			__Psz[] aPsz = new __Psz[4];
			short[] aLen = new short[4];
			for (int i = 0; i < 4; i++)
			{
				if (RT.IsString(aArgs[i]))
				{
					aPsz[i] = RT.StringAlloc((string)aArgs[i]);
					aLen[i] = (short)((string)aArgs[i]).Length;
				}
			}
			short nResult = Win32.SQLTables(oStatement.HStatement, aPsz[0], aLen[0], aPsz[1], aLen[1], aPsz[2], aLen[2], aPsz[3], aLen[3]);
			for (int i = 0; i < 4; i++)
			{
				if (aLen[i] != 0 || RT.IsString(aArgs[i]))
				{
					RT.MemFree((void*)aPsz[i]);
				}
			}
			return _InitColumns(nResult);
		}
	}
}
