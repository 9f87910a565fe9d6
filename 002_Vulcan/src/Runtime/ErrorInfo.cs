using System;

namespace Vulcan.Runtime {
	public class ErrorInfo {
		public string SubSystem;			//  char *pszSubSystem;      /* Subsystem that the error took place in */
		public uint SubCode;
		public uint GenCode;			// USHORT    uiGenCode;            /* Generic error code, e.g. EG_UNSUPPORTED */
		public uint OsCode;
		public uint Severity;			// BYTE      bSeverity;            /* Severity of the error, e.g. ES_ERROR */
		public bool CanDefault;			// BOOL      fCanDefault;          /* Can NIL be returned? */
		public bool CanRetry;			// BOOL      fCanRetry;            /* Can a retry be done? */
		public bool CanSubstitute;		// BOOL      fCanSubstitute;       /* Can a value be returned? */
		public string Operation;		// char *pszOperation;      /* The function e.g. [+] */
		public string Description;		// char *pszDescription;    /* The error message text e.g. "Type Mismatch" */
		public string FileName;			// char *pszFileName;       /* File involved in error */
		public object[] Args;			//ITMP      pArgs;                /* Argument array */
		public uint Tries;				// USHORT    uiTries;              /* The number of previous retries */
		public string FuncSym;			// char *pszFuncSym;        /* The function that generated the error */
		public uint FileHandle;			// USHORT    uiFileHandle;         /* Handle to the file being accessed */
		public uint ArgNum;				// USHORT    uiArgNum;             /* The argument number that caused the error */
		public IntPtr FuncPtr;			// PSYMBOL   pSymFunc;             /* If the error was caused by a code block */
		public string SubCodeText;		// char *    pszSubCodeText;
		public string Arg;				// char *    pszArg;
		public uint ArgType;			// ULONG     ulArgType;
		public uint ArgTypeReq;			// ULONG     ulArgTypeReq;
		public uint MaxSize;			// ULONG     ulMaxSize;
		public uint SubstituteType;		// ULONG     ulSubstituteType;
		public uint Choice;				// ULONG     ulChoice;
		public uint CallFuncSym;		// char      szCallFuncSym[ CALLFUNCSYM_BUF_LEN ];
		public object MethodSelf;
		public object Cargo;			// VULCAN_UPTR     CargoData;            /* Application-defined data: uncalled codeblocks, etc.*/
		public Exception InnerExcept;	// HC_ExceptionInfo * pExceptionInfo;

		public Type ArgTypeType;
		public Type ArgTypeReqType;

		public void Clear() {
			this.SubSystem = null;
			this.SubCode = uint.MinValue;
			this.GenCode = uint.MinValue;
			this.OsCode = uint.MinValue;
			this.Severity = uint.MinValue;
			this.CanDefault = false;
			this.CanRetry = false;
			this.CanSubstitute = false;
			this.Operation = null;
			this.Description = null;
			this.FileName = null;
			this.Args = null;
			this.Tries = uint.MinValue;
			this.FuncSym = null;
			this.FileHandle = uint.MinValue;
			this.ArgNum = uint.MinValue;
			this.FuncPtr = IntPtr.Zero;
			this.SubCodeText = null;
			this.Arg = null;
			this.ArgType = uint.MinValue;
			this.ArgTypeReq = uint.MinValue;
			this.MaxSize = uint.MinValue;
			this.SubstituteType = uint.MinValue;
			this.Choice = uint.MinValue;
			this.CallFuncSym = uint.MinValue;
			this.MethodSelf = null;
			this.Cargo = null;
			this.InnerExcept = null;
			this.ArgTypeType = null;
			this.ArgTypeReqType = null;
		}

		public int raise() {
			ErrorInfo into = State.ErrInfo;
			into.Arg = (string) this.Arg; 
			into.ArgNum = this.ArgNum;
			into.Args = (object[]) this.Args; 
			into.ArgType = this.ArgType;
			into.ArgTypeReq = this.ArgTypeReq;
			into.ArgTypeReqType = this.ArgTypeReqType;
			into.ArgTypeType = this.ArgTypeType;
			into.CallFuncSym = this.CallFuncSym;
			into.CanDefault = this.CanDefault;
			into.CanRetry = this.CanRetry;
			into.CanSubstitute = this.CanSubstitute;
			into.Cargo = this.Cargo;
			into.Choice = this.Choice;
			into.Description = (string) this.Description; 
			into.FileHandle = this.FileHandle;
			into.FileName = (string) this.FileName; 
			into.FuncPtr = this.FuncPtr;
			into.FuncSym = (string) this.FuncSym; 
			into.GenCode = this.GenCode;
			into.InnerExcept = (Exception) this.InnerExcept; 
			into.MaxSize = this.MaxSize;
			into.MethodSelf = this.MethodSelf;
			into.Operation = (string) this.Operation; 
			into.OsCode = this.OsCode;
			into.Severity = this.Severity;
			into.SubCode = this.SubCode;
			into.SubCodeText = (string) this.SubCodeText; 
			into.SubstituteType = this.SubstituteType;
			into.SubSystem = (string) this.SubSystem; 
			into.Tries = this.Tries;
			return 4;
		}


		// Public Static Methods
		public static void Throw(int errCode) {
			ErrorInfo.Throw(errCode, 0);
		}

		public static void Throw(int errCode, int options) {
			ErrorInfo errInfo = new ErrorInfo();
			errInfo.SubCode      = (uint) errCode;
			errInfo.GenCode      = 32;
			errInfo.raise();
		}
	}	
}
