/*
 * Holds the runtime's settings as static members: RDD defaults, number and date formats,
 * collation, code pages and the macro compiler. Members marked ThreadStatic (search path, default
 * directories, current workarea, scratch buffer, begin-sequence depth) are kept per thread. The
 * static constructor sets defaults, binds the native CompareStringA entry points for the platform,
 * and outside WinCE hooks DomainUnload to dispose the macro compiler. Setting International fans
 * out into DecimalSep, ThousandSep, DateFormat and the collation mode. SetRddInfo reads and writes
 * a subset of the settings by ordinal, and StringCompare orders byte strings according to the
 * collation mode.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Security;

#pragma warning disable 1591

namespace Vulcan.Runtime
{

	
	#region static class State

	public static class State
	{

		#region "DefaultSets"
		/// <summary>
		/// Number of slots in RddInfo, so user ordinals 200 through 299 are accepted by SetRddInfo.
		/// </summary>
		private const int RDD_INFO = 100;
		private const int _SET_MEMOBLOCKSIZE=  101;		// Memo-Blocksize
		private const int _SET_DEFAULTRDD   =  102;		// Default RDD 
		private const int _SET_MEMOEXT      =  103;		// Memo-Extension 
		private const int _SET_AUTOOPEN     =  104;		// Auto-Indexes-Open 
		private const int _SET_AUTOORDER    =  105;		// Auto Indexes-Order 
		private const int _SET_HPLOCKING    =  106;		// HP-Locking 
		private const int _SET_NEWINDEXLOCK =  107;		// NewIndexLock-Mode 
		private const int _SET_AUTOSHARE    =  108;		// Autoshare-Mode 
		private const int _SET_STRICTREAD   =  109;		// Strict-Read 
		private const int _SET_BLOB_CIRCULAR_ARRAY_REF = (110); // Blob circular ref by csLokup 
		private const int _SET_OPTIMIZE     =  111;		// local Optimization set 
		private const int _SET_FOXLOCK      =  112;		// local Locking set  
		private const int _SET_WINCODEPAGE  =  113;		// Win-Codepage 
		private const int _SET_DOSCODEPAGE  =  114;		// Dos-Codepage 
		private const int RDD_INFO_MAX      =  114;		// RDDINFO MAX !
		/// <summary>
		/// Ordinals at or above this value address RddInfo slot (ordinal - 200) instead of a named
		/// setting.
		/// </summary>
		private const int _SET_USER         =  200;		// User sets
			
	 
	/// <summary>
	/// SetRddInfo casts an int straight to this enum, and a C# enum cast does not reject values
	/// outside 0 to 2.
	/// </summary>
	public enum AutoShareMode 
	{
		NoChange    =0,
		Auto        =1,
		ForceExclusive =2
	};

	/// <summary>
	/// StringCompare picks its method from this mode: WINDOWS calls native CompareStringA, CLIPPER
	/// maps bytes through CharWeight, and BINARY compares raw bytes.
	/// </summary>
	public enum CollationMode
	{
		WINDOWS =0,
		CLIPPER	=1,
		BINARY	=2		/* byte by byte, without the nation's weights */
	};


	public static System.PlatformID Platform;
	public static bool UseWinApiFileStream;
	public static bool Exclusive;		/* SetExclusive() */
	public static bool SoftSeek;		/* SetSoftseek() */
	public static bool Unique;			/* SetUnique() */
	public static bool Ansi;
	public static bool Deleted;			/* SetDeleted() */
	public static bool NetErr;			/* busy */
	public static bool AutoOrder;		/* Auto Index Order */
	public static AutoShareMode AutoShare;	/* AutoShare Mode */
	public static bool AutoOpen;		/* Auto Index open */
	public static bool Optimize;		/* locale Optimization */
	public static bool FoxLock;			/* FoxLock (no HP-Locking) */
	public static bool HPLocking;		/* FoxPro HP-Locking */
	public static bool NewIndexLock;	/* TC Model for Indexlock */
	public static bool BlobCircularRef; /* Blob Circular Refs in csLokup */
	public static bool StrictRead;		/* Prevent Read in non Read/Write ops */
	public static string MemoExt;		/* Standard Memo Ext */
	public static uint MemoBlockSize;	/* Standard Memo Blocksize */
	public static string DefaultRDD;	/* Standard RDD */
	/// <summary>
	/// Backing store for user ordinals in SetRddInfo; its slots start as null.
	/// </summary>
	private static Object[] RddInfo = new Object[RDD_INFO];
	public static uint LockRetries = 1;	/* Standard SET_LOCKRETRIES */
	public static uint RddCodePage=0;
	/// <summary>
	/// Filled with the exception message and fixed codes when the MacroCompiler getter fails to
	/// create an instance.
	/// </summary>
	public static ErrorInfo ErrInfo;

/* other Sets */
	public static bool Fixed;
	public static uint Decimals;
	private static uint _DecimalSep;
	private static uint _ThousandSep;
	public static bool Science;
	public static double FloatDelta = 1e-13;
	public static bool DigitFixed;
	public static int Digits = 10;
	public static uint CPU;
	public static uint Math;
	public static string Color="W/N,N/W,N/N,N/N,N/W";
	public static bool Bell = true;
	public static bool Exact;
	public static Exception LastError;
	public static Module AppModule;
	public static bool CompilerOptionOvf;
	public static bool CompilerOptionFOvf;
	public static bool CompilerOptionVO11;	// if true,  x := 0/0 : Integer/literal div by zero is zero
											// if false, x := 0/0 : Integer/literal div by zero throws exception
	public  static Type MacroCompilerClass = typeof (MacroCompilerWrapper);
	/// <summary>
	/// Created lazily by the MacroCompiler getter and disposed and cleared by the DomainUnload
	/// handler.
	/// </summary>
	private static IMacroCompiler _MacroCompiler;

    /// <summary>
    /// Both delegate shapes match CompareStringA: the A form passes managed byte arrays and the P
    /// form passes raw pointers. The static constructor binds them to the WinCE or the desktop
    /// import.
    /// </summary>
    public delegate int CompareString_DelA  (uint LCID,uint cmpFlags, byte[] bString1, uint chCount1, byte[] bString2, uint chCount2);
    public unsafe delegate int CompareString_DelP  (uint LCID, uint cmpFlags, byte* bString1, uint chCount1, byte* bString2, uint chCount2);


	#endregion "DefaultSets"

	#region Character and String locale comparison
	/// <summary>
	/// A 256-entry weight table indexed by byte value, used only in CLIPPER mode. It starts as the
	/// identity table and SetNatDLL can replace it.
	/// </summary>
	private static byte[] CharWeight;
	private static byte[] USCharWeight;
	private static CollationMode _Collation;

	public static State.CompareString_DelA   oCompareString_DelA;
	public static State.CompareString_DelP   oCompareString_DelP;

    #endregion Character and String locale comparison
	private static uint _WinCodePage;
	private static uint _DosCodePage;


	#region Codepages

	/// <summary>
	/// The code-page imports come in pairs: Coreloc.dll for WinCE and kernel32.dll elsewhere. The
	/// WinCodePage and DosCodePage getters pick one at call time.
	/// </summary>
	[DllImport("Coreloc.dll", EntryPoint="GetACP")]
	private static extern uint GetACPCF();

	[DllImport("Coreloc.dll", EntryPoint="GetOEMCP")]
	private static extern uint GetOEMCPCF();

	[DllImport("kernel32.dll", EntryPoint="GetACP")]
	private static extern uint GetACPWin();

	[DllImport("kernel32.dll", EntryPoint="GetOEMCP")]
	private static extern uint GetOEMCPWin();

	#endregion
    #region _stdcalls from coreloc.dll

    // WinCE
    [DllImport("coreloc.dll", EntryPoint = "CompareStringA", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Winapi)]
    private unsafe static extern int CompareString_CFP (uint LCID, uint cmpFlags, byte* bString1, uint chCount1, byte* bString2, uint chCount2);
    [DllImport("coreloc.dll", EntryPoint = "CompareStringA", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Winapi)]
    private static extern int CompareString_CFA(uint LCID, uint cmpFlags, byte[] bString1, uint chCount1, byte[] bString2, uint chCount2);
    // NT/XP
    [DllImport("kernel32.dll", EntryPoint = "CompareStringA", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Winapi)]
    private unsafe static extern int CompareString_WinP (uint LCID, uint cmpFlags, byte* bString1, uint chCount1, byte* bString2, uint chCount2);
    [DllImport("kernel32.dll", EntryPoint = "CompareStringA", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Winapi)]
    private static extern int CompareString_WinA(uint LCID, uint cmpFlags, byte[] bString1, uint chCount1, byte[] bString2, uint chCount2);

    #endregion _stdcalls from coreloc.dll
    #region Constructors

    /// <summary>
    /// Runs once, before the first use of State. The International assignment runs its setter,
    /// which reads the current culture, so the culture of the thread that first touches State
    /// decides the initial date and number settings.
    /// </summary>
    [SecuritySafeCritical]
    static unsafe State()
    {
        MacroCompilerClass   = typeof (MacroCompilerWrapper);
 		_International = CollationMode.CLIPPER;
		// The setter parses "WINDOWS" and runs its culture-derived branch, which also sets
		// _Collation to WINDOWS. The CLIPPER value assigned just above therefore does not survive
		// unless that branch throws.
		International = "WINDOWS";
		Ansi = true;
		AutoOrder = true;
		AutoOpen = true;
		AutoShare = AutoShareMode.Auto;
		Optimize = true;
		MemoBlockSize = 32;
		DefaultRDD = "DBFNTX";
		LockRetries = 1;
		RddInfo = new Object [RDD_INFO];
		ErrInfo = new ErrorInfo();
		Exclusive = true;
		Color="W/N,N/W,N/N,N/N,N/W";	// codepage.h  5.01
		Bell = true;
		Digits = 10;
		FloatDelta = 1e-13;
		RddCodePage = 0;
		Platform = System.Environment.OSVersion.Platform;
		    // Every platform except WinCE uses the kernel32 imports; WinCE uses the coreloc.dll
		    // ones.
		    if (Platform != PlatformID.WinCE) 
            {
                oCompareString_DelA = CompareString_WinA;
                oCompareString_DelP = CompareString_WinP;
		    }
            else
            {                
                oCompareString_DelA = CompareString_CFA;
                oCompareString_DelP = CompareString_CFP;
		    }

		// Builds the identity weight table and makes it the active one, so CLIPPER comparisons
		// order the same as BINARY until SetNatDLL installs a national table.
		SetUSCollation();
		CharWeight =  USCharWeight;
		_MacroCompiler = null;
		// Leaving the class null is harmless, because the MacroCompiler getter falls back to
		// MacroCompilerWrapper when it finds null.
		MacroCompilerClass = null;
		
        UseWinApiFileStream = true;

        // The unload hook is wired only when the platform is not WinCE.
        if (Platform != PlatformID.WinCE)
        {
            WireProcessExitEvent();
        }
    }

    private static void WireProcessExitEvent()
    {
        AppDomain.CurrentDomain.DomainUnload += CurrentDomain_ProcessExit;
    }

    /// <summary>
    /// Despite its name, it is attached to DomainUnload. It disposes the macro compiler if it
    /// implements IDisposable, drops the reference so a later access would create a new one, then
    /// forces a collection.
    /// </summary>
    static void CurrentDomain_ProcessExit(object sender, EventArgs e)
        {
            IDisposable d = _MacroCompiler as IDisposable;
            if (d != null)
            {
                d.Dispose();
            }
            _MacroCompiler = null;
            GC.Collect();
        }
    #endregion Constructors

    #region SetRDDInfo
	/// <summary>
	/// Works as a get-and-set: a non-null oValue on entry is the new value, a null oValue only
	/// queries, and on return oValue holds the previous value. For example, ordinal 102 with
	/// "DBFCDX" returns true, sets DefaultRDD and hands back "DBFNTX" if that was still the
	/// default. Convert calls throw on values they cannot convert, and the exception leaves this
	/// method.
	/// </summary>
	public static bool SetRddInfo (int nOrdinal, ref Object oValue)
	{
		object oRetValue ;
		bool ullRet=true;
		// Ordinals below 101 (including RDD_INFO itself and negative numbers) are rejected, and
		// oValue is cleared.
		if (nOrdinal < _SET_MEMOBLOCKSIZE) {
			oValue = null;
			ullRet = false;
		}
		else if (nOrdinal < _SET_USER) {
			ullRet = true;
			switch (nOrdinal) {
				case _SET_MEMOBLOCKSIZE:
					oRetValue = MemoBlockSize;
					if (oValue != null)
						MemoBlockSize = Convert.ToUInt32(oValue);
					break;
				case _SET_DEFAULTRDD:
					oRetValue = DefaultRDD;
					if (oValue != null)
						DefaultRDD = Convert.ToString(oValue);
					break;
				case _SET_MEMOEXT:
					oRetValue = MemoExt;
					if (oValue != null)
						MemoExt = Convert.ToString(oValue);
					break;
				case _SET_AUTOOPEN:
					oRetValue = AutoOpen;
					if (oValue != null)
						AutoOpen = Convert.ToBoolean(oValue);
					break;
				case _SET_AUTOORDER:
					oRetValue = AutoOrder;
					if (oValue != null)
						AutoOrder = Convert.ToBoolean(oValue);
					break;
				case _SET_HPLOCKING:
					oRetValue = HPLocking;
					if (oValue != null)
						HPLocking = Convert.ToBoolean(oValue);
					break;
				case _SET_NEWINDEXLOCK:
					oRetValue = NewIndexLock;
					if (oValue != null)
						NewIndexLock =Convert.ToBoolean (oValue);
					break;
				case _SET_AUTOSHARE: 
					oRetValue = AutoShare;
					if (oValue != null)
						AutoShare =  (AutoShareMode) Convert.ToInt32 (oValue);
					break;
				case _SET_STRICTREAD:
					oRetValue = StrictRead;
					if (oValue != null)
						StrictRead = Convert.ToBoolean (oValue);
					break;
				case _SET_BLOB_CIRCULAR_ARRAY_REF:
					oRetValue = BlobCircularRef;
					if (oValue != null)
						BlobCircularRef = Convert.ToBoolean(oValue);
					break;
				case _SET_OPTIMIZE:
					oRetValue = Optimize;
					if (oValue != null)
						Optimize = Convert.ToBoolean(oValue);
					break;
				case _SET_FOXLOCK:
					oRetValue = FoxLock;
					if (oValue != null)
						FoxLock = Convert.ToBoolean(oValue);
					break;
				// Reading WinCodePage here may trigger the native GetACP call, because that getter
				// resolves 0 lazily. The same holds for DosCodePage below.
				case _SET_WINCODEPAGE:
					oRetValue = WinCodePage;
					if (oValue != null)
						WinCodePage = Convert.ToUInt32(oValue);
					break;
				case _SET_DOSCODEPAGE:
					oRetValue = DosCodePage;
					if (oValue != null)
						DosCodePage = Convert.ToUInt32(oValue);
					break;
				// Ordinals 115 to 199 name no setting. The method returns false, and oValue comes
				// back null.
				default:
					ullRet = false;
					oRetValue = null;
					break;
			}
			oValue = oRetValue;
		} 
		else {
		/* User sets */
			nOrdinal -= _SET_USER;
			if (nOrdinal < RddInfo.Length)  {
				oRetValue = RddInfo[ nOrdinal];
				if (oValue != null)
					RddInfo[nOrdinal] = oValue;
				oValue = oRetValue;
				ullRet = true;
			}
			else 
				ullRet = false;
		}
		return ullRet;
	}



	#endregion SetRDDInfo


	#region Delimiters
	/// <summary>
	/// Takes a character code (46 for '.') and also pushes it into a writable clone of the current
	/// culture. If the new decimal separator equals the group separator, the group separator is
	/// moved: "." becomes ",", "," becomes ".", anything else becomes a space. With a "," group
	/// separator, setting 44 gives decimal "," and group ".". Only the calling thread's culture is
	/// replaced, and _ThousandSep is not updated by the swap.
	/// </summary>
	public static uint DecimalSep { 
			get {
				return _DecimalSep;	
			}

			set {
				_DecimalSep = value;
				CultureInfo oCi = (CultureInfo) CultureInfo.CurrentCulture. Clone();
				StringBuilder oSb = new StringBuilder (1);
				oSb.Append ((char)value);
				String strTemp = oSb.ToString();
				if (oCi.NumberFormat.NumberDecimalSeparator != strTemp) {
					oCi.NumberFormat.NumberDecimalSeparator = strTemp;
					if (oCi.NumberFormat.NumberDecimalSeparator == (oCi.NumberFormat.NumberGroupSeparator)) {
						if (oCi.NumberFormat.NumberGroupSeparator == ".")
							oCi.NumberFormat.NumberGroupSeparator = ",";
						else if (oCi.NumberFormat.NumberGroupSeparator == ",") 
							oCi.NumberFormat.NumberGroupSeparator = ".";
						else
							oCi.NumberFormat.NumberGroupSeparator = " " ;
					}
					Thread.CurrentThread.CurrentCulture = oCi;
				} 
			}
	}

	/// <summary>
	/// This mirrors DecimalSep with the roles reversed. With a "." decimal separator, setting 46
	/// makes the group separator "." and moves the decimal separator to ",". _DecimalSep is not
	/// updated by the swap.
	/// </summary>
	public static uint ThousandSep { 
			get {
				return _ThousandSep;	
			}

			set {
				_ThousandSep = value;
				CultureInfo oCi = (CultureInfo) CultureInfo.CurrentCulture. Clone();
				StringBuilder oSb = new StringBuilder (1);
				oSb.Append ((char)value);
				String strTemp = oSb.ToString();
				if (oCi.NumberFormat.NumberGroupSeparator != strTemp) {
					oCi.NumberFormat.NumberGroupSeparator = strTemp;
					if (oCi.NumberFormat.NumberDecimalSeparator == (oCi.NumberFormat.NumberGroupSeparator)) {
						if (oCi.NumberFormat.NumberDecimalSeparator == ".")
							oCi.NumberFormat.NumberDecimalSeparator = ",";
						else if (oCi.NumberFormat.NumberDecimalSeparator == ",") 
							oCi.NumberFormat.NumberDecimalSeparator = ".";
						else
							oCi.NumberFormat.NumberDecimalSeparator = " " ;
					}
					Thread.CurrentThread.CurrentCulture = oCi;
				}
			}
	}
	/// <summary>
	/// On first access, creates an instance of MacroCompilerClass through its parameterless
	/// constructor, public or not. If the object does not implement IMacroCompiler, the field stays
	/// null and the next access tries again. If creation throws, ErrInfo records the message with
	/// subsystem "VulcanRT", gencode 32 and subcode 1030, and null is returned.
	/// </summary>
	public static IMacroCompiler MacroCompiler
	{
		get {
				if (_MacroCompiler == null)
				{
					try {
						if (MacroCompilerClass == null)
						{	
							MacroCompilerClass = typeof (MacroCompilerWrapper);
						}
                        if (MacroCompilerClass != null)
						{
                            object oInst = MacroCompilerClass.InvokeMember(null, BindingFlags.CreateInstance
                                                                           | BindingFlags.NonPublic
                                                                           | BindingFlags.Public
                                                                           | BindingFlags.Instance
                                                                           | BindingFlags.DeclaredOnly, null, null, null);
							if (oInst is IMacroCompiler)
							{

								_MacroCompiler = (IMacroCompiler) oInst;
							}
						}
					}
					catch (Exception e) {
						_MacroCompiler = null;
						ErrInfo.Description = e.Message;
						ErrInfo.SubSystem = "VulcanRT";
						ErrInfo.GenCode = 32;
						ErrInfo.SubCode = 1030;
						ErrInfo.Severity = 3;
						ErrInfo.CanDefault = false;
					}
				}
				return _MacroCompiler;
		}
	}
	#endregion Delimiters

	#region Path

	/// <summary>
	/// The getter joins PathArray with ";". The setter turns "/" into "\", splits on "," or ";" and
	/// drops empty pieces, counting them first so the array is sized exactly. Setting
	/// "c:/data;;d:\x," stores {"c:\data", "d:\x"}, which reads back as "c:\data;d:\x".
	/// </summary>
	public static string Path {
		get 
		{
			StringBuilder oSB = new StringBuilder();
			bool first = true;
			foreach (string s in PathArray)
			{
				if (first)
				{
					first = false;
				}
				else
				{
					oSB.Append(";");
				}
				oSB.Append(s);
			}
			return oSB.ToString();
		}
		set {
			value = value.Replace('/', '\\');
			int nDelimCnt = 0;
			string[] s =value.Split(',',';');
			foreach (string subS in s)
			{
				if (!String.IsNullOrEmpty(subS))
				{
					nDelimCnt++;
				}
			}
			lpstrPath = new string[nDelimCnt];
			nDelimCnt = 0;
			foreach (string subS in s)
			{
				if (!String.IsNullOrEmpty(subS))
				{
					lpstrPath[nDelimCnt++] = subS;
				}
			}
		}
	}

	/// <summary>
	/// Per thread: every thread starts with null here, and PathArray turns that into an empty
	/// array.
	/// </summary>
	[ThreadStatic]
	internal static string[] lpstrPath;

	public static string[] PathArray
	{
		get
		{
			if (lpstrPath == null)
			{
				lpstrPath = new string[0];
			}
			return lpstrPath;
		}
	}

	/// <summary>
	/// Stored through fixupPath. Null or empty input clears the value, and the getter then returns
	/// "". It is per thread, like DefaultDir below.
	/// </summary>
	public static string Default {
		get {
			if (lptstrDefault != null)
				return lptstrDefault;
			return "";
		}

		set {
			lptstrDefault = fixupPath(value);
		}
	}

	[ThreadStatic]
	internal static string lptstrDefault = null;

		public static string DefaultDir {
			get {
				if (lptstrDefaultDir !=  null) 
					return lptstrDefaultDir;
				return "";
			}

			set {
				lptstrDefaultDir = fixupPath (value);
			}
		}

	[ThreadStatic]
	internal static string lptstrDefaultDir = null;

	/// <summary>
	/// Normalizes to a form ending in ":" or "\": "c" becomes "c:", "c:/data" becomes "c:\data\",
	/// and "d:" or "x\" stay unchanged. Null or empty input gives null.
	/// </summary>
	private static string fixupPath(string path)
	{
		if (String.IsNullOrEmpty(path))
		{
			path = null;
		}
		else
		{
			path = path.Replace('/', '\\');
			if (!(path.EndsWith(":") || path.EndsWith("\\")))
			{
				if (path.Length == 1)
				{
					path = path + ':';
				}
				else
				{
					path = path + '\\';
				}
			}
		}
		return path;
	}

	[ThreadStatic]
	internal static string fpathname = null;

	/// <summary>
	/// Per thread; a value never set reads as String.Empty and is stored as such.
	/// </summary>
	public static string FPathName
	{
		get
		{
			if (fpathname == null)
			{
				fpathname = String.Empty;
			}
			return fpathname;
		}
		set
		{
			fpathname = value;
		}
	}

	#endregion Path

	#region Collation & Character Comparison 

	private static void SetUSCollation ()
	{
		USCharWeight = new byte[256];
		for(int i=0; i<256; i++)
			USCharWeight[i] = (byte) i;
	}

	/// <summary>
	/// The name is parsed case-insensitively. A name that does not parse is ignored and the mode
	/// stays as it was. The getter returns the mode name in upper case.
	/// </summary>
	public static string Collation {
		get {
			return _Collation.ToString().ToUpper(CultureInfo.InvariantCulture);
		}
		set {
			try {
				_Collation = (CollationMode) Enum.Parse(typeof (CollationMode), value, true);
			} catch {
			}
		}
	}
	
	public static string NationDLL {
		get {
			return _NationDLL;
		}
	}

	/// <summary>
	/// A table of 256 or more bytes becomes the active weight table (the same array, not a copy)
	/// and records the name. A shorter table restores identity weights and clears the name. A null
	/// table throws inside the try, returns false and leaves the weights unchanged.
	/// </summary>
	public static bool SetNatDLL (String cNewDLL, byte[] bData)
	{
		bool fRet = false;
		try {
		if (bData.Length >= 256)
		{
			CharWeight = bData;
			_NationDLL = cNewDLL;
			fRet = true;
		}
		else
		{
			CharWeight = USCharWeight;
			_NationDLL = null;
			fRet = false;
		}
		}
		catch {
			fRet = false;
		}
		return fRet;
	}

	/// <summary>
	/// Run time compatible String comparison.
	/// </summary>
	/// <param name="abLHS">Vector 1 to Compare starting at pos 0.</param>
	/// <param name="abRHS">Vector 2 to Compare starting at pos 0.</param>
	/// <param name="uiLen">Number of 1 byte values to Compare.</param>
	/// <returns>0 if vecors are equal, -1 if left is less than right, 1 if left is greater than right.</returns>

     public static unsafe int StringCompare(byte* abLHS, byte* abRHS, uint uiLen)
	{
		int iRet;
		uint i;
		byte chLHS;
		byte chRHS;

		// Both operands use the same length. CompareStringA returns 1, 2 or 3 for less, equal and
		// greater, so subtracting 2 yields -1, 0 or 1. A failed call, which returns 0, comes back
		// as -2.
		if (_Collation == CollationMode.WINDOWS) {
			iRet =   oCompareString_DelP(LCID,  
				(uint) SORT_STRINGSORT,
				abLHS , 
				uiLen , 
				abRHS , 
				uiLen );
			return iRet - 2;
		}
		// The first differing position decides. With identity weights, "ABD" against "ABC" over 3
		// bytes stops at index 2, where 68 > 67, and returns 1. The caller must supply at least
		// uiLen readable bytes on both sides.
		for (i = 0; i < uiLen; i++)
		{
			unsafe {
				chLHS = abLHS[i];
				chRHS = abRHS[i];
			}
			if (_Collation != CollationMode.BINARY) {
				chLHS = CharWeight[chLHS];
				chRHS = CharWeight[chRHS];
			}
			
			if (chLHS < chRHS)
				return -1;
			if (chLHS > chRHS)
				return 1;
		}
		return 0;
	}

	/// <summary>
	/// Same logic as the pointer overload, with managed arrays. Reading past either array's end
	/// throws IndexOutOfRangeException.
	/// </summary>
	public static int StringCompare(byte[] abLHS, byte[] abRHS, uint uiLen)
	{
		int iRet;
		uint i;
		byte chLHS;
		byte chRHS;

		if (_Collation == CollationMode.WINDOWS) {
			iRet =   oCompareString_DelA(LCID,  
				(uint)SORT_STRINGSORT,
				abLHS , 
				uiLen , 
				abRHS , 
				uiLen );
			return iRet - 2;
		}
		for (i = 0; i<uiLen; i++)
		{
			chLHS = abLHS[i];
			chRHS = abRHS[i];
			if (_Collation != CollationMode.BINARY) {
				chLHS = CharWeight[chLHS];
				chRHS = CharWeight[chRHS];
			}

			if(chLHS<chRHS)
				return -1;
			if(chLHS>chRHS)
				return 1;
		}
		return 0;
	}

	#endregion // Collation & Character Comparison

	#region CodePages

	/// <summary>
	/// 0 means not yet resolved. The first read asks the OS for its ANSI code page and caches it,
	/// so assigning 0 makes the next read ask again.
	/// </summary>
	public static uint WinCodePage { 
		get
		{
			if (_WinCodePage ==0 )
			{
				if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
				{
					_WinCodePage = GetACPWin();
				}
				else
				{
					_WinCodePage = GetACPCF();
				}
			}

			return _WinCodePage;
		}
		set
		{
			_WinCodePage = value;
		}
	}
	
	/// <summary>
	/// Same lazy scheme as WinCodePage, using the OEM code page.
	/// </summary>
	public static uint DosCodePage
	{
		get
		{
			if(_DosCodePage==0)
			{
				if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
				{
					_DosCodePage = GetOEMCPWin();
				}
				else
				{
					_DosCodePage = GetOEMCPCF();
				}
			}
			return _DosCodePage;
		}
		set
		{
			_DosCodePage = value;
		}
	}

	#endregion CodePages


	#region Locale 
	/// <summary>
	/// Cached from the culture of whichever thread first reads LCID while this is 0. Later culture
	/// changes do not affect it unless this field is reset to 0.
	/// </summary>
	public static uint _LCID;
	public static uint LCID {
		get {	
			if (_LCID == 0)
			{
				_LCID = (uint) Thread.CurrentThread.CurrentCulture.LCID;
			}
			return _LCID;
		}
	}

	#endregion Locale

	#region Date & Time

    #region DateFormat
    private static string _DateFormat;
	private static string _DateFormat_Empty;
	private static string _DateFormat_Internal;

	/// <summary>
	/// The setter derives four values. Century is true if "YYYY" is present. The empty-date mask
	/// blanks D, M and Y. The .NET pattern lowercases D and Y and quotes "/" so it stays a literal
	/// slash rather than the culture's date separator. DateCountry is looked up from the exact
	/// upper-case format. Example: "DD.MM.YYYY" gives Century true, mask "  .  .    ", pattern
	/// "dd.MM.yyyy" and DateCountry 5.
	/// </summary>
	public static string DateFormat {
		get {
			return _DateFormat;
		}
		set {
			_DateFormat = value;

			// set Century
			Century = value.IndexOf("YYYY")!=-1;

			// set EmptyDate
			_DateFormat_Empty = value.Replace('D',' ').Replace('M',' ').Replace('Y',' ');

			// set _DateFormat_Internal
            _DateFormat_Internal = value.Replace('D', 'd').Replace('Y', 'y').Replace("/", "'/'");

			switch (_DateFormat) {
				case "MM/DD/YY":
				case "MM/DD/YYYY":
					DateCountry = 1;
					break;
				case "YY.MM.DD":
				case "YYYY.MM.DD":
					DateCountry = 2;
					break;
				case "DD/MM/YY":
				case "DD/MM/YYYY":
					DateCountry = 3;
					break;
				case "DD.MM.YY":
				case "DD.MM.YYYY":
					DateCountry = 5;
					break;
				case "DD-MM-YY":
				case "DD-MM-YYYY":
					DateCountry = 6;
					break;
				case "YY/MM/DD":
				case "YYYY/MM/DD":
					DateCountry = 7;
					break;
				case "MM-DD-YY":
				case "MM-DD-YYYY":
					DateCountry = 8;
					break;
				// Any format not listed, including lower-case spellings, gives DateCountry 0.
				default:
					DateCountry = 0;
					break;
			}
		}
	}

	public static string DateFormat_Empty {
		get {
			return _DateFormat_Empty;
		}
	}

	public static string DateFormat_Internal {
		get {
			return _DateFormat_Internal;
		}
	}

    #endregion DateFormat
    public static bool Century;
	public static uint Epoch;
	public static uint EpochYear;
	public static uint EpochCent;
	public static uint DateCountry;
	public static uint TimeSep;
	public static string AMExt;
	public static string PMExt;
	public static bool AmPm;

	#endregion Date & Time

	#region International
	private static CollationMode _International;

	/// <summary>
	/// CLIPPER applies fixed settings. Any other parsed mode, BINARY included, takes the
	/// culture-derived branch and sets _Collation to WINDOWS. Exceptions are swallowed, so a
	/// failure partway through leaves the fields assigned before it in place.
	/// </summary>
	public static string International {
		get {
			return _International.ToString().ToUpper(CultureInfo.InvariantCulture);
		}
		set {
			try
			{
			_International = (CollationMode) Enum.Parse(typeof(CollationMode), value, true);
			if (_International == CollationMode.CLIPPER)
			{
				AMExt = string.Empty;
				PMExt = string.Empty;
				AmPm = false;
				Century = false;
				DateCountry = 1;
				TimeSep = 58;
                Decimals = 2;
                DecimalSep = 46;
                ThousandSep = 44;
                DateFormat = "MM/DD/YYYY";
				_Collation = CollationMode.CLIPPER;
			}
			else
			{
				DateTimeFormatInfo ci = DateTimeFormatInfo.CurrentInfo;
				AMExt = ci.AMDesignator;
				PMExt = ci.PMDesignator;
				AmPm = ci.ShortTimePattern.IndexOf("tt") != -1;
				TimeSep = ci.TimeSeparator[0];
                // Collapses each month or day run to one letter and expands it back to two.
                // Example: "dd.MM.yyyy" lowercases to "dd.mm.yyyy", stays "dd.mm.yyyy" after both
                // passes, and is stored as "DD.MM.YYYY" (DateCountry 5). "M/d/yyyy" becomes
                // "MM/DD/YYYY" (DateCountry 1).
                string dateFormat=ci.ShortDatePattern.ToLower();

                // ensure no duplicates
                while (dateFormat.IndexOf("mm") != -1)
                    dateFormat = dateFormat.Replace("mm", "m");
                dateFormat = dateFormat.Replace("mmmm", "m");
                dateFormat = dateFormat.Replace("mmm", "m");
                // expand to mm
                dateFormat = dateFormat.Replace("m", "mm");

                // ensure no duplicates
                while (dateFormat.IndexOf("dd") != -1)
                    dateFormat = dateFormat.Replace("dd", "d");
                // expand to dd
                dateFormat = dateFormat.Replace("d", "dd");


                Century = dateFormat.IndexOf("yyyy") != -1;
				DateFormat = dateFormat.ToUpper();		// DateFormat also sets date country
				Decimals = 2;
				NumberFormatInfo ni = NumberFormatInfo.CurrentInfo;
				// The separators come from the current culture, so the DecimalSep and ThousandSep
				// setters usually find them already in place and leave the thread culture alone.
				// Only their first character is kept.
				DecimalSep = ni.NumberDecimalSeparator[0];
				ThousandSep = ni.NumberGroupSeparator[0];
				// The epoch values are set only on this branch; the CLIPPER branch leaves them as
				// they were.
				Epoch = 1910;
				EpochCent = 2000;
				EpochYear = 10;
				_Collation = CollationMode.WINDOWS;
			}
			} catch {
			}
		}
	}

	private static string _NationDLL;

	#endregion International


    /// <summary>
    /// Each thread has its own current workarea and its own save stack.
    /// </summary>
    [ThreadStatic]
    private static uint currentWorkarea;
    [ThreadStatic]
    private static System.Collections.Generic.Stack<uint> workareaStack;

    [ThreadStatic]
	internal static int dbAvgCount;
	[ThreadStatic]
	internal static IntPtr scratchData;
	[ThreadStatic]
	internal static int scratchDataSize;
	[ThreadStatic]
	internal static string noMethodName;

	[ThreadStatic]
	internal static uint inBeginSequence;

	/// <summary>
	/// EnterBeginSequence and ExitBeginSequence keep a per-thread nesting depth, and CanBreak is
	/// true while that depth is non-zero. Calls must pair for the depth to return to zero.
	/// </summary>
	public unsafe static void EnterBeginSequence()
	{
		inBeginSequence++;
	}

	public unsafe static void ExitBeginSequence()
	{
		inBeginSequence--;
	}

	public static bool CanBreak
	{
		get
		{
			return inBeginSequence != 0;
		}
	}

	/// <summary>
	/// The getter upper-cases the stored name; null reads as "".
	/// </summary>
	public static string NoMethod
	{
		get
		{	
			if (noMethodName == null)
				return String.Empty;
			return noMethodName.ToUpper();
		}
		set
		{
			noMethodName = value;
		}
	}

	public static int DBAvgCount
	{
		get
		{
			return dbAvgCount;
		}
		set
		{
			dbAvgCount = value;
		}
	}

	/// <summary>
	/// A thread that never set a workarea reads 0, which is replaced and stored as 1. Each thread
	/// therefore starts on workarea 1.
	/// </summary>
	public static uint CurrentWorkarea
	{
		get 
		{
			if(currentWorkarea == 0)
				currentWorkarea = 1;
			return currentWorkarea;
		}
		set
		{
			currentWorkarea = value;
		}
	}

    /// <summary>
    /// A raw pointer into the per-thread unmanaged buffer. It is null until ScratchDataSize is
    /// first read or set, and it becomes invalid whenever that buffer is reallocated.
    /// </summary>
    public static unsafe byte* ScratchData
	{
		get
		{
            return (byte*)(IntPtr)scratchData;
		}
	}
	/// <summary>
	/// Releases any existing buffer (FreeHGlobal ignores IntPtr.Zero) and allocates at least 256
	/// bytes. The old contents are not kept.
	/// </summary>
	private static void InitializeScratchData(int size)
	{
		try
		{
			Marshal.FreeHGlobal(scratchData);
		}
		catch(Exception)
		{
		}

		size = System.Math.Max(size, 256);
		// this is OK, because the data is recreatable,
		// and I will be the only user of it.
		scratchDataSize = size;
		scratchData = Marshal.AllocHGlobal(scratchDataSize);
	}

	/// <summary>
	/// Reading allocates the 256-byte minimum on first use. Setting grows the buffer only: setting
	/// 100 first gives 256, then 1000 reallocates to 1000, then 500 keeps 1000. Growing discards
	/// the contents.
	/// </summary>
	public static int ScratchDataSize
	{
		get
		{
			if (scratchDataSize == 0)
			{
				InitializeScratchData(0);
			}
			return scratchDataSize;
		}
		set
		{
			if (scratchDataSize == 0)
			{
				InitializeScratchData(value);
			}

			if (value > scratchDataSize)
			{
				try
				{
					Marshal.FreeHGlobal(scratchData);
				}
				catch(Exception)
				{
				}
				scratchDataSize = value;
				scratchData = Marshal.AllocHGlobal(scratchDataSize);
			}
		}
	}


    /// <summary>
    /// Save the currently selected workarea on the stack
    /// and switch to the new workarea while saving the oldone.
    /// It is the callers responsibility to call the PopCurrentWorkarea()
    /// to restore the previous setting.
    /// </summary>
    public static void PushCurrentWorkarea(uint newWorkarea)
    {
        // The stack is created lazily per thread. The raw field is pushed, so a thread that never
        // read CurrentWorkarea saves 0, which reads back as 1 after Pop.
        if (workareaStack == null)
        {
            workareaStack = new System.Collections.Generic.Stack<uint>();
        }
        
        workareaStack.Push(currentWorkarea);
        currentWorkarea = newWorkarea;


    }

    // go back to the previous workarea
    public static void PopCurrentWorkarea()
    {   
        // With no stack yet, Pop creates an empty one and leaves the workarea unchanged. Popping
        // an existing empty stack throws InvalidOperationException, as Stack<T>.Pop does.
        if (workareaStack == null)
        {
            workareaStack = new System.Collections.Generic.Stack<uint>();
            return;
        }
        currentWorkarea = workareaStack.Pop();
    }

	#region Sets
	/// <summary>
	/// The Win32 CompareString flag that makes punctuation sort like symbols. It is passed on the
	/// WINDOWS path of both StringCompare overloads.
	/// </summary>
	private const uint SORT_STRINGSORT = 0x00001000;
	#endregion Sets
}

#endregion static class State


#pragma warning restore 1591
}
