/*
 * Declares, as P/Invoke externs on the shared Functions class, the ODBC calls and codes for
 * allocating handles, connecting, preparing and running statements, describing and binding result
 * columns, listing tables and columns, and reading diagnostics. The calls follow the ODBC handle
 * chain. SQLAllocHandle with a null input gives an environment, and SQLSetEnvAttr sets its ODBC
 * version. A connection is allocated on that environment and statements on the connection, and
 * they are freed in the reverse order with SQLFreeHandle. Each call returns a short SQLRETURN, to
 * be compared with the SQL_ result codes.
 */
using System.Runtime.InteropServices;

namespace VeltaTro
{
    // The ODBC C API that the SQL data source (014) calls, from the ODBC headers (sql.h, sqlext.h). odbc32 is
    // mapped by Mono itself to unixODBC (libodbc.so.2). SQLLEN/SQLULEN and the handles are pointer-wide:
    // 64 bits on a 64-bit machine (long/ulong and void* here). Strings are ANSI (SQLCHAR*).
    public sealed unsafe partial class Functions
    {
        /// <summary>
        /// These are handle type codes for SQLAllocHandle, SQLFreeHandle and SQLGetDiagRec; they
        /// are short because the C type SQLSMALLINT is 16 bits.
        /// </summary>
        public const short SQL_HANDLE_ENV = 1;
        public const short SQL_HANDLE_DBC = 2;
        public const short SQL_HANDLE_STMT = 3;
        public const int SQL_ATTR_ODBC_VERSION = 200;
        /// <summary>
        /// SQLSetEnvAttr takes SQL_OV_ODBC2 as the integer itself cast to the void* Value, not as
        /// the address of a variable holding it.
        /// </summary>
        public const int SQL_OV_ODBC2 = 2;
        /// <summary>
        /// The driver writes SQL_NULL_DATA into a bound column's length indicator for a NULL value.
        /// SQL_NTS as a length argument means the string is zero-terminated and the driver measures
        /// it.
        /// </summary>
        public const int SQL_NULL_DATA = -1;
        public const int SQL_NTS = -3;
        public const short SQL_ERROR = -1;
        public const short SQL_INVALID_HANDLE = -2;
        public const int SQL_CLOSE = 0;
        public const int SQL_RESET_PARAMS = 3;
        public const int SQL_IDENTIFIER_QUOTE_CHAR = 29;
        public const short SQL_C_CHAR = 1;
        public const short SQL_C_LONG = 4;
        public const short SQL_C_DOUBLE = 8;
        public const short SQL_C_BIT = -7;
        public const short SQL_PARAM_INPUT = 1;
        public const short SQL_CHAR = 1;
        public const short SQL_VARCHAR = 12;
        public const short SQL_LONGVARCHAR = -1;
        public const short SQL_INTEGER = 4;
        public const short SQL_DOUBLE = 8;
        public const short SQL_DATE = 9;
        public const short SQL_TIMESTAMP = 11;
        public const short SQL_BIT = -7;

        /// <summary>
        /// InputHandle is null for an environment, the environment for a connection, and the
        /// connection for a statement; the new handle is written through OutputHandle.
        /// </summary>
        [DllImport("odbc32.dll")]
        public static extern short SQLAllocHandle(short HandleType, void* InputHandle, void** OutputHandle);

        [DllImport("odbc32.dll")]
        public static extern short SQLFreeHandle(short HandleType, void* Handle);

        [DllImport("odbc32.dll")]
        public static extern short SQLSetEnvAttr(void* EnvironmentHandle, int Attribute, void* Value, int StringLength);

        /// <summary>
        /// Each short length may be SQL_NTS, so zero-terminated ANSI buffers need no counted
        /// length.
        /// </summary>
        [DllImport("odbc32.dll")]
        public static extern short SQLConnect(void* hdbc, byte* szDSN, short cbDSN, byte* szUID, short cbUID, byte* szAuthStr, short cbAuthStr);

        [DllImport("odbc32.dll")]
        public static extern short SQLDriverConnect(void* hdbc, void* hwnd, byte* szConnStrIn, short cbConnStrIn, byte* szConnStrOut, short cbConnStrOutMax, short* pcbConnStrOut, ushort fDriverCompletion);

        [DllImport("odbc32.dll")]
        public static extern short SQLDisconnect(void* hdbc);

        [DllImport("odbc32.dll")]
        public static extern short SQLGetConnectOption(void* hdbc, ushort fOption, void* pvParam);

        [DllImport("odbc32.dll")]
        public static extern short SQLSetConnectOption(void* hdbc, ushort fOption, ulong vParam);

        [DllImport("odbc32.dll")]
        public static extern short SQLSetStmtOption(void* hstmt, ushort fOption, ulong vParam);

        [DllImport("odbc32.dll")]
        public static extern short SQLTransact(void* henv, void* hdbc, ushort fType);

        [DllImport("odbc32.dll")]
        public static extern short SQLGetInfo(void* hdbc, ushort fInfoType, void* rgbInfoValue, short cbInfoValueMax, short* pcbInfoValue);

        [DllImport("odbc32.dll")]
        public static extern short SQLPrepare(void* hstmt, byte* szSqlStr, int cbSqlStr);

        [DllImport("odbc32.dll")]
        public static extern short SQLExecute(void* hstmt);

        [DllImport("odbc32.dll")]
        public static extern short SQLCancel(void* hstmt);

        [DllImport("odbc32.dll")]
        public static extern short SQLFreeStmt(void* hstmt, ushort fOption);

        [DllImport("odbc32.dll")]
        public static extern short SQLNumResultCols(void* hstmt, short* pccol);

        /// <summary>
        /// pcbColDef is a ulong* because SQLULEN is pointer-wide. A pointer to a 4-byte variable
        /// would let a 64-bit driver write 8 bytes over it.
        /// </summary>
        [DllImport("odbc32.dll")]
        public static extern short SQLDescribeCol(void* hstmt, ushort icol, byte* szColName, short cbColNameMax, short* pcbColName, short* pfSqlType, ulong* pcbColDef, short* pibScale, short* pfNullable);

        /// <summary>
        /// The driver keeps rgbValue and pcbValue and writes to them on every fetch, so both
        /// buffers must stay fixed in memory until the column is unbound or the statement freed.
        /// </summary>
        [DllImport("odbc32.dll")]
        public static extern short SQLBindCol(void* hstmt, ushort icol, short fCType, void* rgbValue, long cbValueMax, long* pcbValue);

        [DllImport("odbc32.dll")]
        public static extern short SQLTables(void* hstmt, byte* szCatalogName, short cbCatalogName, byte* szSchemaName, short cbSchemaName, byte* szTableName, short cbTableName, byte* szTableType, short cbTableType);

        [DllImport("odbc32.dll")]
        public static extern short SQLColumns(void* hstmt, byte* szCatalogName, short cbCatalogName, byte* szSchemaName, short cbSchemaName, byte* szTableName, short cbTableName, byte* szColumnName, short cbColumnName);

        /// <summary>
        /// Records are numbered from 1, and SQL_NO_DATA ends a loop over them. szSqlState needs
        /// room for five characters plus the terminator.
        /// </summary>
        [DllImport("odbc32.dll")]
        public static extern short SQLGetDiagRec(short fHandleType, void* handle, short iRecord, byte* szSqlState, int* pfNativeError, byte* szErrorMsg, short cbErrorMsgMax, short* pcbErrorMsg);
    }
}
