using System;
using Vulcan;
using Vulcan.Internal;
using RT = VulcanRTFuncs.Functions;
using SqlFuncs = BrariRo.Functions;

namespace CalvaVex.ReportPro3
{
	// A column of the query: bound as text to a buffer of its own with its SQLLEN length word; the row
	// fetched goes to the query's DBF buffer (two fields a column: the text and the length), which the
	// field's value is read from.
	public partial class rpSQLField
	{
		public int nBufLen;

		/// <summary>rpSQLField(oSQLTable, cName, cAbsName).</summary>
		[ClipperCallingConvention(new string[] { "oSQLTable", "cName", "cAbsName" })]
		public rpSQLField(params __Usual[] args) : base(new __Usual[] { args != null && args.Length > 0 ? args[0] : __Usual._NIL, (__Usual)0, args != null && args.Length > 1 ? args[1] : (__Usual)"", args != null && args.Length > 2 ? args[2] : (__Usual)"" })
		{
			this.oSQLTable = (rpSQLTable)this.oTable;
		}

		/// <summary>The field's number in the query (RPDSGetField reads it by this).</summary>
		public uint nID
		{
			get { return FieldId; }
			set { FieldId = value; }
		}

		/// <summary>The column as text: room for its digits, sign and point when numeric.</summary>
		public virtual unsafe bool AllocBuffers()
		{
			FreeBuffers();
			nBufLen = nLength + 1 + (RT.IsNumeric(DefaultValue) ? 2 : 0);
			ptrValue = RT.MemAlloc((uint)nBufLen);
			ptrUsed = (long*)RT.MemAlloc(8);
			*ptrUsed = -1;
			return true;
		}

		public virtual unsafe void FreeBuffers()
		{
			if (ptrValue != null)
			{
				RT.MemFree(ptrValue);
				ptrValue = null;
			}
			if (ptrUsed != null)
			{
				RT.MemFree(ptrUsed);
				ptrUsed = null;
			}
		}

		/// <summary>The value of the current row, read from the query's DBF buffer by the column's type (the
		/// accessors of MacroExpression: a timestamp is text).</summary>
		public override __Usual Value
		{
			get
			{
				if (nPosition == 0 || oSQLTable == null || oSQLTable.oSQLQuery == null)
				{
					return DefaultValue;
				}
				__Usual nArea = oSQLTable.oSQLQuery.nArea;
				__Usual nFld = (int)((nPosition - 1u) * 2u + 1u);
				__Usual nLen = nLength;
				switch (nODBCType)
				{
					case SQL_DATE:
						return SqlFuncs.SQLD(nArea, nFld, nLen);
					case SQL_BIT:
						return SqlFuncs.SQLBIT(nArea, nFld, nLen);
					case SQL_SMALLINT: case SQL_INTEGER: case SQL_REAL: case SQL_FLOAT: case SQL_DOUBLE: case SQL_DECIMAL: case SQL_NUMERIC:
						return RT.Val((string)SqlFuncs.SQLC(nArea, nFld, nLen));
					default:
						return SqlFuncs.SQLC(nArea, nFld, nLen);
				}
			}
		}
	}
}
