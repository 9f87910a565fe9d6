using System;
using System.Runtime.InteropServices;
using Vulcan;
using CalvaVex.Classmate;
using RT = VulcanRTFuncs.Functions;
using Win32 = VeltaTro.Functions;
using SqlFuncs = BrariRo.Functions;

// The ODBC side of the SQL data source: environment, connection and statement handles, the diagnostics
// that become an Error, the result columns bound to buffers. ODBC 2 behaviour is asked for (the code
// uses the ODBC 2 calls and type codes: SQL_DATE 9, SQL_TIMESTAMP 11). Buffers come from MemAlloc; the
// length/indicator words are SQLLEN, 8 bytes on a 64-bit machine.
namespace CalvaVex.ReportPro3
{
	public partial class rpSQLConnection
	{
		protected string cQuoteChar;

		public static implicit operator __Usual(rpSQLConnection o) { return __Usual.op_Implicit((object)o); }
		public static explicit operator rpSQLConnection(__Usual u) { return (rpSQLConnection)__Usual.ToObject(u); }

		/// <summary>Environment (ODBC 2 behaviour) and connection handles, made once.</summary>
		protected virtual unsafe bool _AllocEnv()
		{
			if (hEnv == null)
			{
				void* h = null;
				if (!SqlFuncs.SQLSuccess(Win32.SQLAllocHandle(Win32.SQL_HANDLE_ENV, null, &h)))
				{
					return false;
				}
				hEnv = h;
				Win32.SQLSetEnvAttr(hEnv, Win32.SQL_ATTR_ODBC_VERSION, (void*)Win32.SQL_OV_ODBC2, 0);
			}
			if (hDbc == null)
			{
				void* h = null;
				if (!SqlFuncs.SQLSuccess(Win32.SQLAllocHandle(Win32.SQL_HANDLE_DBC, hEnv, &h)))
				{
					return false;
				}
				hDbc = h;
			}
			return true;
		}

		/// <summary>After a connect: what the driver quotes identifiers with.</summary>
		protected virtual unsafe void _CheckQE()
		{
			byte* pBuf = stackalloc byte[8];
			short nLen = 0;
			cQuoteChar = "";
			if (SqlFuncs.SQLSuccess(Win32.SQLGetInfo(hDbc, Win32.SQL_IDENTIFIER_QUOTE_CHAR, pBuf, 8, &nLen)))
			{
				cQuoteChar = RT.AllTrim(RT.Mem2String(pBuf, (uint)Math.Max(0, Math.Min((int)nLen, 7))));
			}
		}

		/// <summary>The identifier quote character of the data source ("" when it has none).</summary>
		public virtual string IdentifierQuoteChar
		{
			get
			{
				if (cQuoteChar == null && lConnected)
				{
					_CheckQE();
				}
				return cQuoteChar ?? "";
			}
		}

		/// <summary>Connects with an ODBC connection string (DSN=...; UID=...; PWD=...). 0 connected, 1 the
		/// user cancelled the driver's prompt, 2 failed (Error tells why).</summary>
		public virtual unsafe int DriverConnect(cWindow oWindow, string cConnStr, int nCompletion)
		{
			if (lConnected)
			{
				return 0;
			}
			if (!_AllocEnv())
			{
				return 2;
			}
			byte* pOut = stackalloc byte[1024];
			short nOut = 0;
			void* hWnd = oWindow == null ? null : (void*)oWindow.Handle();
			// "DSN=x; UID=y; " as the query writes it: the keys without the blanks around them (unixODBC
			// and the drivers take a key with its blanks)
			cConnStr = string.Join(";", Array.ConvertAll(cConnStr.Split(';'), cPair => cPair.Trim()));
			__Psz pIn = RT.StringAlloc(cConnStr);
			short nResult = Win32.SQLDriverConnect(hDbc, hWnd, pIn, (short)cConnStr.Length, pOut, 1024, &nOut, (ushort)nCompletion);
			RT.MemFree((void*)pIn);
			if (nResult == Win32.SQL_NO_DATA)
			{
				return 1;
			}
			if (!SqlFuncs.SQLSuccess(nResult))
			{
				return 2;
			}
			this.cConnectString = RT.Mem2String(pOut, (uint)Math.Max(0, Math.Min((int)nOut, 1023)));
			this.cDataSource = _ConnectValue(cConnectString, "DSN");
			if (cDataSource == "")
			{
				this.cDataSource = _ConnectValue(cConnStr, "DSN");
			}
			this.cUserID = _ConnectValue(cConnectString, "UID");
			this.cPassword = _ConnectValue(cConnectString, "PWD");
			if (cUserID == "")
			{
				this.cUserID = _ConnectValue(cConnStr, "UID");
			}
			if (cPassword == "")
			{
				this.cPassword = _ConnectValue(cConnStr, "PWD");
			}
			this.lConnected = true;
			_CheckQE();
			return 0;
		}

		/// <summary>The value of a KEY=value; pair of a connection string ("" when absent).</summary>
		protected static string _ConnectValue(string cConnStr, string cKey)
		{
			foreach (string cPair in cConnStr.Split(';'))
			{
				int nEq = cPair.IndexOf('=');
				if (nEq > 0 && string.Equals(cPair.Substring(0, nEq).Trim(), cKey, StringComparison.OrdinalIgnoreCase))
				{
					return cPair.Substring(nEq + 1).Trim().Trim('{', '}');
				}
			}
			return "";
		}

		/// <summary>Disconnects and frees the handles (a connection handed in by the program stays).</summary>
		public virtual unsafe bool Close()
		{
			if (lUserConnection)
			{
				return true;
			}
			if (hDbc != null)
			{
				if (lConnected)
				{
					Win32.SQLDisconnect(hDbc);
				}
				Win32.SQLFreeHandle(Win32.SQL_HANDLE_DBC, hDbc);
				hDbc = null;
			}
			if (hEnv != null)
			{
				Win32.SQLFreeHandle(Win32.SQL_HANDLE_ENV, hEnv);
				hEnv = null;
			}
			lConnected = false;
			return true;
		}
	}

	public partial class rpSQLStatement
	{
		public static implicit operator __Usual(rpSQLStatement o) { return __Usual.op_Implicit((object)o); }

		/// <summary>The statement handle on the connection, made once.</summary>
		protected virtual unsafe bool _AllocStmt()
		{
			if (hStmt != null)
			{
				return true;
			}
			if (oConn == null || oConn.HConnection == null)
			{
				return false;
			}
			void* h = null;
			if (!SqlFuncs.SQLSuccess(Win32.SQLAllocHandle(Win32.SQL_HANDLE_STMT, oConn.HConnection, &h)))
			{
				return false;
			}
			hStmt = h;
			return true;
		}

		/// <summary>Prepares and executes a statement with its parameters.</summary>
		public virtual bool Execute(string cSQL, __Array aParams)
		{
			if (!Prepare(cSQL, aParams))
			{
				return false;
			}
			short nResult = AsyncExecute();
			return SqlFuncs.SQLSuccess(nResult) || nResult == Win32.SQL_NO_DATA;
		}

		/// <summary>Frees the statement handle and its parameters.</summary>
		public virtual unsafe bool Close()
		{
			if (hStmt != null)
			{
				_FreeParameters();
				Win32.SQLFreeHandle(Win32.SQL_HANDLE_STMT, hStmt);
				hStmt = null;
			}
			cSQL = "";
			return true;
		}

		/// <summary>The statement's (else the connection's) last ODBC diagnostic.</summary>
		public virtual unsafe Error Error
		{
			get
			{
				return SqlFuncs.GetSQLError(oConn == null ? null : oConn.HEnvironment, oConn == null ? null : oConn.HConnection, hStmt);
			}
		}
	}

	public partial class rpSQLResultCol
	{
		protected int nBufLen;

		public static implicit operator __Usual(rpSQLResultCol o) { return __Usual.op_Implicit((object)o); }

		/// <summary>Describes column nCol of the statement's result and binds it (as text, or as a long or
		/// double for those types) to a buffer of its own.</summary>
		public virtual unsafe bool Bind(rpSQLStatement oStmt, uint nCol)
		{
			byte* pName = stackalloc byte[256];
			short nNameLen = 0, nType = 0, nDec = 0, nNull = 0;
			ulong nSize = 0;
			if (!SqlFuncs.SQLSuccess(Win32.SQLDescribeCol(oStmt.HStatement, (ushort)nCol, pName, 256, &nNameLen, &nType, &nSize, &nDec, &nNull)))
			{
				return false;
			}
			cName = RT.Upper(RT.Mem2String(pName, (uint)Math.Min((int)nNameLen, 255)));
			symName = new __Symbol(cName);
			nSQLType = nType;
			nPrecision = (int)Math.Min(nSize, 65535UL);
			nScale = nDec;
			nPosition = nCol;
			lNullable = nNull != 0;
			short nCType = Win32.SQL_C_CHAR;
			switch (nType)
			{
				case Win32.SQL_INTEGER: case 5: case -6: nUsualType = _UsualLong; nCType = Win32.SQL_C_LONG; nBufLen = 8; break;
				case Win32.SQL_DOUBLE: case 6: case 7: nUsualType = _UsualReal8; nCType = Win32.SQL_C_DOUBLE; nBufLen = 8; break;
				case 2: case 3: case -5: nUsualType = _UsualFloat; nBufLen = nPrecision + 3; break;
				case Win32.SQL_BIT: nUsualType = _UsualLogic; nBufLen = 2; break;
				case Win32.SQL_DATE: nUsualType = _UsualDate; nBufLen = 11; break;
				default: nUsualType = _UsualString; nBufLen = nPrecision + 1; break;
			}
			pValue = RT.MemAlloc((uint)nBufLen);
			pUsed = RT.MemAlloc(8);
			lBound = true;
			return SqlFuncs.SQLSuccess(Win32.SQLBindCol(oStmt.HStatement, (ushort)nCol, nCType, pValue, nBufLen, (long*)pUsed));
		}

		/// <summary>Nothing to do for a bound column: SQLFetch filled its buffer.</summary>
		public virtual bool FetchData(rpSQLStatement oStmt)
		{
			return true;
		}

		/// <summary>The ghost record: the column reads as NULL.</summary>
		public virtual unsafe void Null()
		{
			if (pUsed != null)
			{
				*(long*)pUsed = Win32.SQL_NULL_DATA;
			}
		}

		public virtual unsafe void Destroy()
		{
			if (pValue != null)
			{
				RT.MemFree(pValue);
				pValue = null;
			}
			if (pUsed != null)
			{
				RT.MemFree(pUsed);
				pUsed = null;
			}
			lBound = false;
		}
	}
}
