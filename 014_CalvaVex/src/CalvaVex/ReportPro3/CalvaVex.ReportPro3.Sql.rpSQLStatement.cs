/*
 * Wraps one ODBC statement handle for a connection. The constructor records the connection and
 * optional SQL text, then allocates the handle. Prepare closes any earlier cursor, binds the
 * parameters and prepares the new text. Parameters go through _BindParameters into the aParams
 * field. _FreeParameters later empties that field, destroying only the parameter objects this
 * class created itself. The other methods pass hStmt straight to the ODBC calls and return either
 * the raw result code or a success flag.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using RT = VulcanRTFuncs.Functions;
using Win32 = VeltaTro.Functions;
using SqlFuncs = BrariRo.Functions;

namespace CalvaVex.ReportPro3
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public partial class rpSQLStatement
	{
		/// <summary>
		/// Type code compared against RT.UsualType to tell a caller-built parameter object from a
		/// plain value.
		/// </summary>
		private const uint _UsualObj = 6;
		private const ushort SQL_CLOSE = 0;
		private const ushort SQL_RESET_PARAMS = 3;

		#region <members>
		protected rpSQLConnection oConn;
		protected unsafe void* hStmt;
		protected string cSQL;
		protected Vulcan.__Array aParams;
		protected uint nErrorEle;
		#endregion

		#region Constructors & Destructors
		[ClipperCallingConvention(new string[] { "oConnection", "cSQL" })]
		public rpSQLStatement(params Vulcan.__Usual[] args)
		{
			Vulcan.__Usual oConnection = default(Vulcan.__Usual);
			Vulcan.__Usual cSQL = default(Vulcan.__Usual);
			if (args != null && args.Length >= 1)
			{
				oConnection = args[0];
				if (args.Length >= 2)
				{
					cSQL = args[1];
				}
			}
			this.cSQL = "";
			this.aParams = Vulcan.__Array.__ArrayNew(0);
			this.oConn = (rpSQLConnection)Vulcan.__Usual.ToObject(oConnection);
			if (RT.IsString(cSQL))
			{
				this.cSQL = (string)cSQL;
			}
			this._AllocStmt();
		}
		#endregion

		#region Methods
		/// <summary>
		/// Empties the field list, then binds each element of the argument at its 1-based position.
		/// A plain value is wrapped in a new rpSQLParameter marked internal, so _FreeParameters can
		/// destroy it later. On the first Bind failure it returns false, and the parameters bound
		/// before it stay in the field.
		/// </summary>
		public virtual bool _BindParameters(Vulcan.__Array aParams)
		{
			uint nLen;
			uint n;
			rpSQLParameter oParam;
			// Clears the field, not the argument of the same name, which is read below.
			RT.ASize(this.aParams, 0u);
			nLen = RT.ALen(aParams);
			for (n = 1; n <= nLen; n++)
			{
				if (RT.UsualType(aParams.__GetElement((int)n - 1)) == _UsualObj)
				{
					oParam = (rpSQLParameter)Vulcan.__Usual.ToObject(aParams.__GetElement((int)n - 1));
					oParam.InternalParam = false;
				}
				else
				{
					oParam = new rpSQLParameter(Vulcan.__Usual._NIL, Vulcan.__Usual._NIL, aParams.__GetElement((int)n - 1), (Vulcan.__Usual)0);
					oParam.InternalParam = true;
				}
				RT.AAdd(this.aParams, Vulcan.__Usual.op_Implicit((object)oParam));
				if (!oParam.Bind(this, n))
				{
					return false;
				}
			}
			return true;
		}

		public virtual unsafe bool _FreeParameters()
		{
			uint nLen;
			uint n;
			rpSQLParameter oParam;
			// If resetting the ODBC parameter bindings fails, it returns false and leaves the list
			// untouched.
			if (!SqlFuncs.SQLSuccess(Win32.SQLFreeStmt(hStmt, SQL_RESET_PARAMS)))
			{
				return false;
			}
			nLen = RT.ALen(aParams);
			for (n = 1; n <= nLen; n++)
			{
				oParam = (rpSQLParameter)Vulcan.__Usual.ToObject(aParams.__GetElement((int)n - 1));
				if (oParam.InternalParam)
				{
					oParam.Destroy();
				}
			}
			RT.ASize(aParams, 0u);
			return true;
		}

		public virtual unsafe short AsyncCancel()
		{
			return Win32.SQLCancel(hStmt);
		}

		public virtual rpSQLConnection Connection
		{
			get
			{
				return oConn;
			}
		}

		public virtual unsafe short AsyncExecute()
		{
			return Win32.SQLExecute(hStmt);
		}

		public virtual unsafe short FreeStmt(uint nOption)
		{
			return Win32.SQLFreeStmt(hStmt, (ushort)nOption);
		}

		public virtual unsafe void* HStatement
		{
			get
			{
				return hStmt;
			}
		}

		public virtual unsafe bool Prepare(string cSQL, Vulcan.__Array aParams)
		{
			if (!_AllocStmt())
			{
				return false;
			}
			// A previous SQL text means the statement may hold an open cursor, so that cursor is
			// closed before the handle is reused.
			if (this.cSQL != "")
			{
				Win32.SQLFreeStmt(hStmt, SQL_CLOSE);
			}
			// The new text is stored before binding, so SQLString shows it even when binding or
			// preparing fails.
			this.cSQL = cSQL;
			if (!_BindParameters(aParams))
			{
				return false;
			}
			uint nDataSetLen;
			short nResult;
			Vulcan.__Psz pData;
			pData = RT.StringAlloc(this.cSQL);
			// The length passed is the character count of the text; the native buffer is freed
			// right after SQLPrepare.
			nDataSetLen = (uint)this.cSQL.Length;
			nResult = Win32.SQLPrepare(hStmt, pData, (int)nDataSetLen);
			RT.MemFree((void*)pData);
			return SqlFuncs.SQLSuccess(nResult);
		}

		public virtual unsafe bool SetStatementOption(ushort nOption, uint nValue)
		{
			return SqlFuncs.SQLSuccess(Win32.SQLSetStmtOption(hStmt, nOption, nValue));
		}

		public virtual string SQLString
		{
			get
			{
				return cSQL;
			}
		}
		#endregion
	}
}
