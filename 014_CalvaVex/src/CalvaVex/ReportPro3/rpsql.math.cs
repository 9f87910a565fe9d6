/*
 * Holds an ODBC connection and describes the columns of a result set. rpSQLConnection either wraps
 * environment and connection handles supplied by the caller, which count as already connected, or
 * allocates its own in Connect. Its transaction, option and info methods forward hDbc to the ODBC
 * calls. rpSQLResultCol describes one result column through a data pointer and a length indicator.
 * GetValue turns them into a runtime value according to the column's type code.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using RT = VulcanRTFuncs.Functions;
using Win32 = VeltaTro.Functions;
using SqlFuncs = BrariRo.Functions;

[assembly: System.Reflection.AssemblyVersion("1.0.0.6")]
namespace CalvaVex.ReportPro3
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public partial class rpSQLConnection
    {
        private const ushort SQL_ATTR_AUTOCOMMIT = 102;
        private const ushort SQL_COMMIT = 0;
        private const ushort SQL_ROLLBACK = 1;

        #region <members>
        protected unsafe void* hEnv;
        protected unsafe void* hDbc;
        protected string cDataSource;
        protected string cUserID;
        protected string cPassword;
        protected string cConnectString;
        protected bool lConnected;
        protected bool lUserConnection;
        #endregion

        #region Constructors & Destructors
        /// <summary>
        /// The handles are adopted only when the name is a string and both handles are pointers.
        /// Any other combination leaves the object empty and unconnected.
        /// </summary>
        [ClipperCallingConvention(new string[] { "cName", "hHandle1", "hHandle2" })]
        public unsafe rpSQLConnection(params Vulcan.__Usual[] args)
        {
            Vulcan.__Usual cName = default(Vulcan.__Usual);
            Vulcan.__Usual hHandle1 = default(Vulcan.__Usual);
            Vulcan.__Usual hHandle2 = default(Vulcan.__Usual);
            if (args != null && args.Length >= 1)
            {
                cName = args[0];
                if (args.Length >= 2)
                {
                    hHandle1 = args[1];
                    if (args.Length >= 3)
                    {
                        hHandle2 = args[2];
                    }
                }
            }
            this.cDataSource = "";
            this.cUserID = "";
            this.cPassword = "";
            this.cConnectString = "";
            if (RT.IsString(cName) && RT.IsPtr(hHandle1) && RT.IsPtr(hHandle2))
            {
                this.cDataSource = (string)cName;
                this.hEnv = (void*)hHandle1;
                this.hDbc = (void*)hHandle2;
                this.lConnected = true;
                this.lUserConnection = true;
            }
            else
            {
                this.cDataSource = "";
                this.hEnv = null;
                this.hDbc = null;
                this.lConnected = false;
                this.lUserConnection = false;
            }
        }
        #endregion

        #region Methods
        public virtual unsafe short GetConnectOption(ushort nOption, void* pData)
        {
            return Win32.SQLGetConnectOption(hDbc, nOption, pData);
        }

        public virtual string ConnectString
        {
            get
            {
                return cConnectString;
            }
        }

        /// <summary>
        /// Turning autocommit off starts a transaction; the null pointer becomes the value 0 in
        /// SetConnectOption. EndTransaction passes 1 to switch autocommit back on.
        /// </summary>
        public virtual unsafe bool BeginTransaction()
        {
            return SqlFuncs.SQLSuccess(SetConnectOption(SQL_ATTR_AUTOCOMMIT, null));
        }

        public virtual bool Connected
        {
            get
            {
                return lConnected;
            }
        }

        public virtual unsafe short SetConnectOption(ushort nOption, void* pValue)
        {
            // The pointer argument carries a plain number, narrowed through int to uint, not an
            // address to read.
            return Win32.SQLSetConnectOption(hDbc, nOption, (uint)(int)(IntPtr)pValue);
        }

        /// <summary>
        /// With a null environment handle, SQLTransact acts on this one connection.
        /// </summary>
        public virtual unsafe bool Commit()
        {
            return SqlFuncs.SQLSuccess(Win32.SQLTransact(null, hDbc, SQL_COMMIT));
        }

        /// <summary>
        /// Returns true without connecting when already connected or when the handles came from the
        /// caller. _AllocEnv must succeed first. The three strings are copied to native buffers,
        /// passed with their character counts, and freed whether or not the call succeeds.
        /// </summary>
        public virtual unsafe bool Connect(string cDataSource, string cUserID, string cPassword)
        {
            if (lConnected || lUserConnection)
            {
                return true;
            }
            if (!_AllocEnv())
            {
                return false;
            }
            Vulcan.__Psz pData;
            Vulcan.__Psz pUser;
            Vulcan.__Psz pPassword;
            pData = RT.StringAlloc(cDataSource);
            pUser = RT.StringAlloc(cUserID);
            pPassword = RT.StringAlloc(cPassword);
            short nResult;
            nResult = Win32.SQLConnect(hDbc, pData, (short)cDataSource.Length, pUser, (short)cUserID.Length, pPassword, (short)cPassword.Length);
            RT.MemFree((void*)pData);
            RT.MemFree((void*)pUser);
            RT.MemFree((void*)pPassword);
            if (!SqlFuncs.SQLSuccess(nResult))
            {
                return false;
            }
            // The credentials and the connect string are stored only after a successful connect.
            this.cDataSource = cDataSource;
            this.cUserID = cUserID;
            this.cPassword = cPassword;
            this.lConnected = true;
            // Empty user and password parts are left out: data source "Sales", user "u1" and no
            // password give "DSN=Sales;UID=u1".
            this.cConnectString = "DSN=" + this.cDataSource;
            if (cUserID.Length > 0)
            {
                this.cConnectString = this.cConnectString + ";UID=" + this.cUserID;
            }
            if (cPassword.Length > 0)
            {
                this.cConnectString = this.cConnectString + ";PWD=" + this.cPassword;
            }
            _CheckQE();
            return true;
        }

        public virtual string DataSource
        {
            get
            {
                return cDataSource;
            }
        }

        public virtual unsafe bool EndTransaction()
        {
            return SqlFuncs.SQLSuccess(SetConnectOption(SQL_ATTR_AUTOCOMMIT, (void*)1));
        }

        /// <summary>
        /// Error details are read for the environment and the connection, with no statement handle.
        /// </summary>
        public virtual unsafe Vulcan.Error Error
        {
            get
            {
                return SqlFuncs.GetSQLError(hEnv, hDbc, null);
            }
        }

        public virtual unsafe short GetInfo(ushort nInfo, void* pData, short nBufferSize, short* pBytesUsed)
        {
            return Win32.SQLGetInfo(hDbc, nInfo, pData, nBufferSize, pBytesUsed);
        }

        public virtual unsafe void* HConnection
        {
            get
            {
                return hDbc;
            }
        }

        public virtual unsafe void* HEnvironment
        {
            get
            {
                return hEnv;
            }
        }

        public virtual string Password
        {
            get
            {
                return cPassword;
            }
        }

        public virtual unsafe bool Rollback()
        {
            return SqlFuncs.SQLSuccess(Win32.SQLTransact(null, hDbc, SQL_ROLLBACK));
        }

        public virtual string UserID
        {
            get
            {
                return cUserID;
            }
        }
        #endregion
    }

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public partial class rpSQLResultCol
    {
        /// <summary>
        /// Type codes compared against nUsualType; they decide the default value and the conversion
        /// in GetValue.
        /// </summary>
        private const int _UsualLong = 1;
        private const int _UsualDate = 2;
        private const int _UsualFloat = 3;
        private const int _UsualString = 7;
        private const int _UsualLogic = 8;
        private const int _UsualReal8 = 16;

        #region <members>
        public string cName;
        public Vulcan.__Symbol symName;
        protected int nSQLType;
        protected int nUsualType;
        protected int nPrecision;
        protected int nScale;
        protected uint nPosition;
        protected bool lNullable;
        protected bool lBound;
        /// <summary>
        /// pValue points at the column's data buffer, and pUsed at the length or null indicator
        /// that GetValue reads.
        /// </summary>
        protected unsafe void* pValue;
        protected unsafe void* pUsed;
        #endregion

        #region Constructors & Destructors
        public rpSQLResultCol()
        {
            this.cName = "";
        }

        /// <summary>
        /// The finalizer calls Destroy, so Destroy also runs when the object is collected.
        /// </summary>
        ~rpSQLResultCol()
        {
            this.Destroy();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns the empty value for the column's type: "" for strings and unknown types, 0 for
        /// long, a zero float for float and real8, false for logic, and a date built from 0.
        /// </summary>
        public virtual Vulcan.__Usual DefaultValue
        {
            get
            {
                if (nUsualType == _UsualString)
                    return (Vulcan.__Usual)"";
                else if (nUsualType == _UsualLong)
                    return (Vulcan.__Usual)0;
                else if (nUsualType == _UsualFloat)
                    return (Vulcan.__Usual)new Vulcan.__VOFloat(0d, 0, 1);
                else if (nUsualType == _UsualReal8)
                    return (Vulcan.__Usual)new Vulcan.__VOFloat(0d, 0, 1);
                else if (nUsualType == _UsualLogic)
                    return (Vulcan.__Usual)false;
                else if (nUsualType == _UsualDate)
                    return (Vulcan.__Usual)new Vulcan.__VODate(0L);
                else
                    return (Vulcan.__Usual)"";
            }
        }

        public virtual int Precision
        {
            get
            {
                return nPrecision;
            }
        }

        /// <summary>
        /// Reads the length indicator first; -1, the ODBC null marker, yields DefaultValue or NIL
        /// depending on lNullAsDefault. An unbound column is always returned as a string of that
        /// many bytes. Bound columns convert by type. Strings copy nLen bytes, long and real8 read
        /// the buffer directly, and float parses text with Val. Logic is true for any first byte
        /// other than '0', so "1" or "T" give true. Dates always read 11 bytes through CToDAnsi,
        /// whatever the length.
        /// </summary>
        public virtual unsafe Vulcan.__Usual GetValue(bool lNullAsDefault)
        {
            int nLen;
            // pUsed must already point to a readable int, since the method dereferences it without
            // a check.
            nLen = *(int*)pUsed;
            if (nLen == -1)
            {
                if (lNullAsDefault)
                    return DefaultValue;
                else
                    return Vulcan.__Usual._NIL;
            }
            if (!lBound)
            {
                return (Vulcan.__Usual)RT.Mem2String(pValue, (uint)nLen);
            }
            if (nUsualType == _UsualString)
                return (Vulcan.__Usual)RT.Mem2String(pValue, (uint)nLen);
            else if (nUsualType == _UsualLong)
                return (Vulcan.__Usual)(*(int*)pValue);
            else if (nUsualType == _UsualFloat)
                return RT.Val(RT.Mem2String(pValue, (uint)nLen));
            else if (nUsualType == _UsualReal8)
                return (Vulcan.__Usual)(*(double*)pValue);
            else if (nUsualType == _UsualLogic)
                return (Vulcan.__Usual)(*(byte*)pValue != (byte)'0');
            else if (nUsualType == _UsualDate)
                return (Vulcan.__Usual)RT.CToDAnsi(RT.Mem2String(pValue, 11u));
            else
                return (Vulcan.__Usual)RT.Mem2String(pValue, (uint)nLen);
        }

        public virtual int Scale
        {
            get
            {
                return nScale;
            }
        }

        public virtual int UsualType
        {
            get
            {
                return nUsualType;
            }
        }
        #endregion
    }
}
