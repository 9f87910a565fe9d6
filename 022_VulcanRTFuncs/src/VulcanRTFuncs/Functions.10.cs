#pragma warning disable 1591, 649, 162, 109, 108, 693, 660
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Windows.Forms;
using Vulcan;
using Vulcan.Internal;
using Vulcan.RDD;
using Vulcan.Runtime;
namespace VulcanRTFuncs
{
	/// <summary>Pseudo type that defines all VO/Vulcan "globals"</summary>
	public sealed partial class Functions
	{
		/// <summary>Return the factorial value of the input.</summary>

		public static Double Fact(uint n)
		{
			Double result = 0;
			if (n > 1) 
			{
				result = n * Functions.Fact(n - 1);
			}
			 else 
			{
				result = 1;
			}
			return result;
		}

		public static Vulcan.__VOFloat Frac(Vulcan.__VOFloat n)
		{
			Vulcan.__VOFloat result;

			result = (Vulcan.__VOFloat)((Vulcan.__Usual)n - Integer((Vulcan.__Usual)n));
			return result;
		}
		/// <summary>Retrieves the high-order word from the specified 32-bit unsigned integer.</summary>

public static ushort HiWord(uint dwValue)
{
	ushort result = (ushort)(dwValue >> (int)(16));
	return result;
}

public static bool DBClearOrderCondition()
{
	bool result = OrdCondSet("", __Usual._NIL, false, __Usual._NIL, __Usual._NIL, 0, 0, 0, 0, false, false);
	return result;
}
/// <summary>Return the high 32 bits of a 64 bit unsigned integer.</summary>

public static uint HiDWord(ulong ldwValue)
{
	uint result = (uint)(ldwValue >> (int)(32));
	return result;
}

		public static byte LoByte(ushort wValue)
		{
			byte result;

			result = (byte)(wValue & 0xFF);

			return result;
		}
[SuppressUnmanagedCodeSecurity]
public static unsafe Vulcan.__Psz Oem2AnsiBuff(Vulcan.__Psz pszDest, Vulcan.__Psz pszSource, uint dwCount)
{
	Functions.OemToCharBuffA((void*) pszSource, (void*) pszDest, dwCount);
	Vulcan.__Psz result = pszDest;
	return result;
}

		[Obsolete("'DynShrink()' is not supported", true)]
		public static UInt32 DynShrink()
		{
			return 0;
		}

		public static ushort LoWord(uint dwValue)
		{
			ushort result;

			result = (ushort)(dwValue & 0xFFFF);

			return result;
		}
/// <summary>Return the natural logarithm of a number.</summary>

public static double Log(double n)
{
	double result = Math.Log(n);
	return result;
}

		[ClipperCallingConvention(new string[] { "nTo", "aStru", "uCobFor", "uCobWhile", "nNext", "nRecNo", "lRest" })]

public static bool DBTrans(params Vulcan.__Usual[] a)
{
	bool result;
	Vulcan.__Usual nTo = default(Vulcan.__Usual);
	Vulcan.__Usual aStru = default(Vulcan.__Usual);
	Vulcan.__Usual uCobFor = default(Vulcan.__Usual);
	Vulcan.__Usual uCobWhile = default(Vulcan.__Usual);
	Vulcan.__Usual nNext = default(Vulcan.__Usual);
	Vulcan.__Usual nRecNo = default(Vulcan.__Usual);
	Vulcan.__Usual lRest = default(Vulcan.__Usual);
	if (a != null && a.Length > 0)
	{
		nTo = a[0];
		if (a.Length > 1)
		{
			aStru = a[1];
			if (a.Length > 2)
			{
				uCobFor = a[2];
				if (a.Length > 3)
				{
					uCobWhile = a[3];
					if (a.Length > 4)
					{
						nNext = a[4];
						if (a.Length > 5)
						{
							nRecNo = a[5];
							if (a.Length > 6)
							{
								lRest = a[6];
							}
						}
					}
				}
			}
		}
	}
	if ((IsNil(uCobWhile) ? 0 : 1) != 0)
	{
		lRest = true;
	}
	if (IsNil(lRest))
	{
		lRest = false;
	}
	Vulcan._FIELDNAMES fields = _allocFieldNames((Vulcan.__Array)aStru);
	bool nResult = VODBTrans((uint) nTo, fields, uCobFor, uCobWhile, nNext, nRecNo, (bool) lRest);
	_freeFieldNames(fields);
	if ((nResult ? 0 : 1) != 0)
	{
		nResult = (bool)DoError("DBTRANS");
	}
	result = nResult;
	return result;
}
/// <summary>Return the logarithm to base 10 of a number.</summary>

public static double Log10(double n)
{
	double result = Math.Log10(n);
	return result;
}

public static ushort MakeWord(byte bLow, byte bHigh)
{
	ushort result = (ushort)((bHigh << (int)(8)) | bLow);
	return result;
}
/// <summary>Return nBase raised to the power of nExponent.</summary>

public static double Pow(double nBase, double nExponent)
{
	double result = Math.Pow(nBase, nExponent);
	return result;
}

		public static uint IndexCount()
		{
			uint result = 0;

			if (Used())
			   result = (uint)DBOrderInfo(44);

			return result;
		}

		public static double SqRt(double n)
		{
			double result;

			result = Math.Sqrt(n);

			return result;
		}

		public static byte SwapByte(byte b)
		{
			byte result;

			result = (byte)(b << 4 | b >> 4);

			return result;
		}
[CLSCompliant(false)]
public static unsafe void* MemCAlloc(uint wCount, uint wElSize)
{
	void* result = MemAlloc(wCount * wElSize);
	return result;
}
public static int SwapInt(int i)
{
	int result = (int)(((uint)i << (int)(16)) | ((uint)i >> (int)(16)));
	return result;
}
/// <summary>Position on a physical record in a database.</summary>

public static bool DBGoTo(Vulcan.__Usual uRecId)
{
	bool result;
	bool nResult = VODBGoTo(uRecId);
	if ((nResult ? 0 : 1) != 0)
	{
		nResult = (bool)DoError("DBGOTO");
	}
	result = nResult;
	return result;
}
public static uint SwapDWord(uint d)
{
	uint result = (d << (int)(16)) | (d >> (int)(16));
	return result;
}
public static ulong SwapQWord(ulong qw)
{
	ulong result = (qw << (int)(32)) | (qw >> (int)(32));
	return result;
}
/// <summary>Check whether a memory block has been allocated by the MemAlloc() or MemRealloc() memory allocation functions, and has the specified size.</summary>

[CLSCompliant(false)]
public static unsafe bool MemCheckPtr(void* p, uint wBytes)
{
	bool result;
	Vulcan.Internal.MemBlockStart* pPtr = default(Vulcan.Internal.MemBlockStart*);
	bool ret = false;
	try
	{
		if (ValidPointer(p, ref pPtr))
		{
			if (pPtr->dwSize == wBytes)
			{
				ret = true;
			}
		}
	}
	catch
	{
		ret = false;
	}
	result = ret;
	return result;
}
/// <summary>Determine the size of a memory block that was allocated using the MemAlloc(), MemCAlloc() or MemRealloc() functions.</summary>

[CLSCompliant(false)]
public static unsafe uint MemLen(void* pBuffer)
{
	uint result;
	Vulcan.Internal.MemBlockStart* pPtr = default(Vulcan.Internal.MemBlockStart*);
	uint dwSize;
	try
	{
		dwSize = 0;
		if (ValidPointer(pBuffer, ref pPtr))
		{
			dwSize = pPtr->dwSize;
		}
	}
	catch
	{
		dwSize = 0;
	}
	result = dwSize;
	return result;
}
/// <summary>Return the symbol of a given atom name.</summary>

public static Vulcan.__Symbol SysFindAtom(string s)
{
	Vulcan.__Symbol result = Vulcan.__Symbol.Find(s);
	return result;
}

public static Vulcan.__Symbol SysFindAtom(Vulcan.__Psz p)
{
	Vulcan.__Symbol result = Vulcan.__Symbol.Find(Psz2String(p));
	return result;
}
/// <summary>Returns the total number of bytes of memory that is allocated.</summary>

public static uint MemTotal()
{
	uint result = AllocatedBytes;
	return result;
}
public static unsafe void OldSpaceFree(Vulcan.__Psz p)
{
	MemFree((void*) p);
}
/// <summary>returns the number of available classes</summary>

public static uint ClassCount()
{
	uint result = (uint)ClassList().Count;
	return result;
}
/// <summary>Determine of an object is an instance of a class.</summary>

public static bool IsInstanceOf(object oObject, string cName)
{
	if (string.IsNullOrEmpty(cName))
	{
		throw Error.NullArgumentError("IsInstanceOf", "cName", 2);
	}
	bool result;
	bool ret = false;
	if ((oObject == null ? 1 : 0) == 0)
	{
		System.Type type = oObject.GetType();
		for (; type != typeof(object); type = type.BaseType)
		{
			if (string.Compare(type.Name, cName, StringComparison.OrdinalIgnoreCase) == 0)
			{
				ret = true;
				break;
			}
		}
	}
	result = ret;
	return result;
}
/// <summary>Check whether a usual contains a method with the specified name. If the method exists return true, otherwise return false. The usual must contain an object.</summary>

public static bool IsMethodUsual(Vulcan.__Usual u, string cName)
{
	bool result = (UsualType(u) == 6u && IsMethod(Vulcan.__Usual.ToObject(u), cName));
	return result;
}
internal static uint GetMemberAccessKind(object o, string cName, bool lGet)
{
	uint result = 0;
	if (o != null)
	{
		System.Reflection.FieldInfo fi;
		PropertyInfo pi;
		System.Type type = o.GetType();
		fi = type.GetField(cName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase);
		if ((fi == null ? 0 : 1) != 0)
		{
			if (fi.IsPublic)
			{
				return 2;
			}
			if (fi.IsFamily ? fi.IsDefined(typeof(Vulcan.Internal.IsVOInstanceAttribute), false) : false)  // protected == "Exported"
			{
				return 1;
			}
		}
		while ((type == null ? 0 : 1) != 0)
		{
			pi = type.GetProperty(cName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
			if ((pi == null ? 0 : 1) != 0 && ((lGet && pi.CanRead) || (!lGet && pi.CanWrite)))
			{
				return 3;
			}
			type = type.BaseType;
		}
		result = 0;
	}
	return result;
}
/// <summary>Check whether an IVar has a PUT access method.</summary>

public static uint IVarPutInfo(object o, string cName)
{
	uint result = GetMemberAccessKind(o, cName, false);
	return result;
}
internal static __Array GetPublicMethodArray(System.Type t)
{
	__Array result;
	__Array eo = new __Array(new __Usual[]{});
	MethodInfo[] mi = t.GetMethods(BindingFlags.Public | BindingFlags.Instance);
	int ei = mi.Length; // avoid function calls in loop
	for (int di = 1; di <= ei; di += 1)
	{
		if (AScanExact(eo, mi[di - 1].Name) == 0)
		{
			AAdd(eo, (__Usual)(__Symbol)mi[di - 1].Name);
		}
	}
	result = eo;
	return result;
}
/// <summary>Return a list of all methods of an object.</summary>

public static __Array MethodList(object o)
{
	__Array result = GetPublicMethodArray(o.GetType());
	return result;
}
/// <summary>Return a list of all methods of a class.</summary>

public static __Array MethodListClass(string c)
{
	__Array result;
	result = null;
	System.Type type = __FindClass(c);
	if ((type == null ? 0 : 1) != 0)
	{
		result = GetPublicMethodArray(type);
	}
	return result;
}
public static string Space(uint n)
{
	string result = new string(' ', (int)n);
	return result;
}
internal static __Array GetClassHierarchyTree(System.Type t)
{
	__Array result;
	if (t == null)
	{
		result = new __Array(new __Usual[]{});
	}
	else
	{
		__Array list = new __Array(new __Usual[]{});
		// Create Hierarchy of types, most base class first
		List<System.Type> LType = new List<System.Type>();
		while ((t == null ? 0 : 1) != 0)
		{
			LType.Add(t);
			t = t.BaseType;
		}
		for (int i = LType.Count - 1; i >= 0; i--)
		{
			t = LType[i];
			__Array props, methds;

			props = new __Array(new __Usual[]{});
			methds = new __Array(new __Usual[]{});
			AAdd(list, new __Array(new __Usual[]{(__Symbol)t.FullName, props, methds}));

			MemberInfo[] mis = t.GetMembers(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			// here directly access FieldInfo and MethodInfo because we have members also for private and protected. These would not
			// result in IVars and Methods
			for (int di = 1; di <= mis.Length; di += 1)
			{
				MemberInfo mi = mis[di - 1];
				if ((mi.MemberType == MemberTypes.Field) && AScanExact(props, mi.Name) == 0 && ((FieldInfo)mi).IsPublic)
				{
					AAdd(props, (__Usual)(__Symbol)mi.Name);
				}
				else if ((mi.MemberType == MemberTypes.Property) && AScanExact(props, mi.Name) == 0)
				{
					AAdd(props, (__Usual)(__Symbol)mi.Name);
				}
				else if ((mi.MemberType == MemberTypes.Method) && AScanExact(methds, mi.Name) == 0 && !((MethodInfo)mi).IsSpecialName)
				{
					AAdd(methds, (__Usual)(__Symbol)mi.Name);
				}
			}
		}
		result = list;
	}
	return result;
}
/// <summary>Return an usual containing the complete object / class hierarchy of an object</summary>

public static __Array OOPTree(object o)
{
	__Array result = GetClassHierarchyTree(o.GetType());
	return result;
}
/// <summary>Return an Aarray containing the complete object / class hierarchy of a class</summary>

public static __Array OOPTreeClass(string c)
{
	__Array result;
	result = null;
	System.Type type = __FindClass(c);
	if ((type == null ? 0 : 1) != 0)
	{
		result = GetClassHierarchyTree(type);
	}
	return result;
}
internal static __Array GetInstanceVariableArray(System.Type t)
{
	__Array result;
	__Array aRes = new __Array(new __Usual[]{});
	if (t == null)
	{
		result = aRes;
	}
	else
	{
		FieldInfo[] fi = t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		FieldInfo f;
		PropertyInfo[] pi;
		PropertyInfo p;
		int ei = fi.Length; // avoid function calls in loop
		for (int di = 1; di <= ei; di += 1)
		{
			f = fi[di - 1];
			if ((f.IsPublic) || f.IsFamily && f.IsDefined(typeof(IsVOInstanceAttribute), false)) // Protected == EXPORTED
			{
				if (AScan(aRes, (__Symbol)f.Name) == 0)
				{
					AAdd(aRes, (__Usual)(__Symbol)f.Name);
				}
			}
		}
		pi = t.GetProperties(BindingFlags.Public | BindingFlags.Instance);
		ei = pi.Length; // avoid function calls in loop
		for (int di = 1; di <= ei; di += 1)
		{
			p = pi[di - 1];
			if (AScan(aRes, (__Symbol)p.Name) == 0)
			{
				AAdd(aRes, (__Usual)(__Symbol)p.Name);
			}
		}
		result = aRes;
	}
	return result;
}
/// <summary>Locate a substring within a string, ignoring case.</summary>

public static uint MBAt2(string cSearch, string cTarget)
{
	uint result = At2(cSearch, cTarget);
	return result;
}
/// <summary>Return a list of all available ivars of an object</summary>

public static __Array IVarList(object o)
{
	__Array result = GetInstanceVariableArray(o.GetType());
	return result;
}
/// <summary>Return an array of all available ivars of a class</summary>

public static __Array IVarListClass(string sClassName)
{
	__Array result;
	System.Type type = __FindClass(sClassName);
	result = null;
	if ((type == null ? 0 : 1) != 0)
	{
		result = GetInstanceVariableArray(type);
	}
	return result;
}
/// <summary>Helper function which calls a method of a class. This is used when a method is called on a object where the type of the object is not known at compile time</summary>

public static Vulcan.__Usual _SendClassParams(object o, string cName, Vulcan.__Array args)
{
	Vulcan.__Usual result;
	int count = args.Count;
	__Usual[] usargs = new __Usual[count];
	for (int index = 1; index <= count; index += 1)
	{
		usargs[index - 1] = args.__GetElement(index - 1);
	}
	result = __Send(o, cName, usargs);
	return result;
}

public static string _accept()
{
	string result = _accept("");
	return result;
}

public static string _accept(string prompt)
{
	string result;
	string retString = "";
	Console.Write(Environment.NewLine);
	Console.Write(prompt);
	try
	{
		retString = Console.ReadLine();
	}
	catch (System.InvalidOperationException)
	{
		//Is thrown if this is a GUI App.
		AcceptDialog dialog = new AcceptDialog(prompt);
		retString = dialog.Accept();
	}
	result = retString != null ? retString : "";
	return result;
}
public static void cls()
{
	Console.Clear();
}

public static short Col()
{
	short result = (short)Console.CursorLeft;
	return result;
}

		public static void QOut()
		{
			Console.WriteLine();
		}

public static void QOut(Vulcan.__Usual o)
{
	Console.WriteLine();
	QQOut(o);
}

public static void QOut(params Vulcan.__Usual[] o)
{
	Console.WriteLine();
	QQOut(o);
}

		public static void QQOut(Vulcan.__Usual o)
		{
			Console.Write(AsString(o));
		}

public static void QQOut(params Vulcan.__Usual[] o)
{
	for (int i = 1; i <= o.Length; i += 1)
	{
		QQOut(o[i - 1]);
		if (i < o.Length)
		{
			Console.Write(" ");
		}
	}
}

	public static short Row()
{
				short result = (short)Console.CursorTop;
				return result;
}

		public static void SetPos(int nRow, int nCol)
		{
			Console.SetCursorPosition(nCol, nRow);
		}

		public static string _wait()
		{
			string result = _wait(SR.GetString("WaitPrompt"));
			return result;
		}

		public static string _wait(string prompt)
		{
			string result;
			string retString = "";
			Console.WriteLine();
			Console.Write( prompt );
			try
			{
				ConsoleKeyInfo key;
				key = Console.ReadKey();
				retString = key.KeyChar.ToString();
			}
			catch ( System.InvalidOperationException )
			{
				//Is thrown if this is a GUI App.
				MessageBox.Show( prompt + "\n" + "\n" + 
					SR.GetString("WaitDialogText"), 
					SR.GetString("WaitDialogTitle"), MessageBoxButtons.OK, 
					MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, 
					MessageBoxOptions.ServiceNotification );
				retString = "";
			}
			result = retString;
			return result;
		}

public static Vulcan.__Symbol AsSymbol(string s)
{
	Vulcan.__Symbol retVal = new Vulcan.__Symbol(s, true);
	return retVal;
}

public static Vulcan.__Symbol AsSymbol(Vulcan.__Symbol s)
{
	Vulcan.__Symbol result;
	result = s;
	return result;
}

public static Vulcan.__Symbol AsSymbol(Vulcan.__Psz p)
{
	Vulcan.__Symbol retVal = new Vulcan.__Symbol(Psz2String(p), true);
	return retVal;
}

public static Vulcan.__Symbol AsSymbol(Vulcan.__Usual uValue)
{
	Vulcan.__Symbol result;
	switch (uValue.UsualType)
	{

		case Vulcan.UsualType.STRING:
			result = new Vulcan.__Symbol((string)uValue, true);
			break;
		case Vulcan.UsualType.PSZ:
			result = new Vulcan.__Symbol(Psz2String((__Psz)uValue), true);
			break;
		case Vulcan.UsualType.SYMBOL:
result = (__Symbol)uValue;
break;
		default:
			throw Error.DataTypeError("VULCANRTFUNCS.FUNCTIONS:ASSYMBOL", "uValue", 1, new __Array(new __Usual[]{uValue}));
	}
	return result;
}
/// <summary>Return a new symbol by concatanating two existing symbols @symbols.</summary>

public static Vulcan.__Symbol ConcatAtom(Vulcan.__Symbol s1, Vulcan.__Symbol s2)
{
	Vulcan.__Symbol result = new Vulcan.__Symbol(s1, s2);
	return result;
}

public static Vulcan.__Symbol ConcatAtom3(Vulcan.__Symbol s1, Vulcan.__Symbol s2, Vulcan.__Symbol s3)
{
	Vulcan.__Symbol result = new Vulcan.__Symbol(s1, s2, s3);
	return result;
}
/// <summary>Returns the maximum number of atoms.</summary>

public static uint MaxAtom()
{
	uint result = Vulcan.__Symbol.MaxAtom();
	return result;
}
/// <summary>Create a symbol from a string, even if it doesn't already exist. The symbol is created in lower case, while function SysAddAtom() creates a symbol in upper case if a new symbol is created</summary>

public static Vulcan.__Symbol String2Atom(string s)
{
	Vulcan.__Symbol result = new Vulcan.__Symbol(s);
	return result;
}
/// <summary>Create new locks</summary>

public static bool NewLocks()
{
	bool result = NewIndexLock();
	return result;
}
/// <summary>Create a symbol from a string</summary>

public static Vulcan.__Symbol String2Symbol(string s)
{
	Vulcan.__Symbol result = new Vulcan.__Symbol(s, true);
	return result;
}
/// <summary>Create string from symbol</summary>

public static string Symbol2String(Vulcan.__Symbol s)
{
	string result = s.ToString();
	return result;
}
/// <summary>Create a symbol.</summary>

public static Vulcan.__Symbol SysAddAtom(string s)
{
	Vulcan.__Symbol result = new Vulcan.__Symbol(s);
	return result;
}

public static Vulcan.__Symbol SysAddAtom(Vulcan.__Psz p)
{
	Vulcan.__Symbol result = new Vulcan.__Symbol(Psz2String(p));
	return result;
}

public static Vulcan.__Symbol SysAddAtomUpperA(string s)
{
	Vulcan.__Symbol result = new Vulcan.__Symbol(s, true);
	return result;
}

public static Vulcan.__Symbol SysAddAtomUpperA(Vulcan.__Psz p)
{
	Vulcan.__Symbol result = new Vulcan.__Symbol(Psz2String(p), true);
	return result;
}
/// <summary>Return the name of symbol as a string</summary>

public static Vulcan.__Psz SysGetAtomName(Vulcan.__Symbol s)
{
	Vulcan.__Psz result = s.SysGetAtomName();
	return result;
}
internal static unsafe __Psz StringToScratchPsz(string s)
{
	__Psz result;
    Encoding encode = Encoding.Default;
    Byte[] bin = encode.GetBytes(s);
    int nLen = bin.Length;
    Vulcan.Runtime.State.ScratchDataSize = nLen + 1;
    byte* pTarget = Vulcan.Runtime.State.ScratchData;
    Marshal.Copy(bin, 0, (IntPtr)pTarget, nLen);
    pTarget[nLen+1-1] = (byte)0;
    result = new __Psz((IntPtr)pTarget);
	return result;
}
public static Vulcan.__Psz AsPsz(Vulcan.__Usual uValue)
{
	Vulcan.__Psz result = StringToScratchPsz(uValue.ToString());
	return result;
}

/// <summary>Determines whether a value is within a range determined by two other values.</summary>

public static bool Between(Vulcan.__Usual Value, Vulcan.__Usual Min, Vulcan.__Usual Max)
{
	bool result = (Value >= Min && Value <= Max);
	return result;
}

public static  void EnforceNumeric(ref Vulcan.__Usual refu)
{
	if ((refu == __Usual._NIL))
	{
		refu = 0;
	}
	 else 
	if ((!refu.IsNumeric))
	{
		throw Error.DataTypeError("EnforceNumeric", "refu", 1, new __Array(new __Usual[]{refu}));
	}
}

public static  void EnforceType(ref Vulcan.__Usual refu, uint wType)
{
	if ((refu == __Usual._NIL))
	{
		refu = EmptyUsual(wType);
	}
	 else 
	if ((UsualType(refu) != wType))
	{
		throw Error.DataTypeError("EnforceType", "refu", 1, new __Array(new __Usual[]{refu}));
	}
}
internal static  void SetDbErrorInfo(string funcName, uint gencode, uint subcode)
{
	ErrorInfo err = State.ErrInfo;
	err.Clear();
	err.SubSystem = "DBCMD";
	err.Severity = 2;
	err.GenCode = gencode;
	err.SubCode = subcode;
	err.FuncSym = funcName;
}
/// <summary>Determine whether a variable or an expression has an Empty value</summary>

public static bool Empty(Vulcan.__Usual x)
{
	bool result = x.IsEmpty;
	return result;
}
/// <summary>Find what position a field holds in the database.</summary>

public static uint FieldPos(string cFieldName)
{
	uint result;
	uint lPos=default(uint);
	if ((RDDBase.CurrentWorkarea == null ? 0 : 1) != 0)
	{
		RDDBase.CurrentWorkarea.FieldIndex(cFieldName, ref lPos);
	}
	result = lPos;
	return result;
}
/// <summary>Find what position the field holds in the given database</summary>

	public static uint FieldPos(string cFieldName, uint workarea)
	{
		uint result;
		uint lPos=default(uint);
		RDDBase cwa = RDDBase.GetArea(workarea);
		if ((cwa == null ? 0 : 1) != 0)
		{
			cwa.FieldIndex(cFieldName, ref lPos);
		}
		result = lPos;
		return result;
	}
/// <summary>Check if a value is part of a list of other values, using compareorder comparison</summary>

public static bool InList(Vulcan.__Usual u, params Vulcan.__Usual[] args)
{
	bool result=IsValueInList(u, args, false);
	return result;
}
/// <summary>Check if a value is part of a list of other values, using exact comparison</summary>

public static bool InListExact(Vulcan.__Usual u, params Vulcan.__Usual[] args)
{
	bool result=IsValueInList(u, args, true);
	return result;
}
internal static bool IsValueInList(Vulcan.__Usual u, Vulcan.__Usual[] args, bool exact)
{
	bool result = false;
	uint j;
	uint max = (uint)args.Length; // avoid function calls in loop
	for (j = 1; j <= max; j += 1)
	{
		if ((exact ? (u == args[j - 1]) : Vulcan.__Usual.__InexactEquals(u, args[j - 1])))
		{
			result = true;
			break;
		}
	}
	return result;
}
/// <summary>Raise the break handler.</summary>

public static Vulcan.__Usual _Break(Vulcan.__Usual expr)
{
	object e = Vulcan.__Usual.ToObject(expr);
	if ((!(e is Exception)))
	{
		e = new VulcanWrappedException(e);
	}
	throw (Exception)e;
}
/// <summary>Convert a logical value to a string</summary>

public static string LToC(bool value)
{
	string result = (value ? "T" : "F");
	return result;
}
/// <summary>Compare two values and return the larger of the values of the same type.</summary>

public static Vulcan.__Usual Max(Vulcan.__Usual u1, Vulcan.__Usual u2)
{
	Vulcan.__Usual result;
	Vulcan.__Usual temp=default(Vulcan.__Usual);
	bool wrongtype=false;
	if ((u1.IsNumeric))
	{
		if ((u2.IsNumeric))
		{
			if ((u1.IsFloat || u2.IsFloat))
			{
				// IsFloat does not mean IsDecimal, but if it is IsDecimal, we need to be handled as well
				temp = (Vulcan.__Usual)(Math.Max((double)(__VOFloat) u1, (double)(__VOFloat) u2));
			}
			 else 
			if ((u1.IsInt64 || u2.IsInt64))
			{
				temp = (Vulcan.__Usual)(Math.Max((Int64)u1, (Int64)u2));
			}
			 else 
			{
				temp = (Vulcan.__Usual)(Math.Max((Int32)u1, (Int32)u2));
			}
		}
		 else 
		{
			wrongtype = true;
		}
	}
	 else 
	if ((u1.IsDate))
	{
		if ((u2.IsDate))
		{
			temp = ((__VODate)u1 > (__VODate)u2 ? u1 : u2);
		}
		 else 
		{
			wrongtype = true;
		}
	}
	 else 
	if ((u1.IsString))
	{
		if ((u2.IsString))
		{
			temp = (__StringCompare((string)u1, (string)u2) > 0 ? u1 : u2);
		}
		 else 
		{
			wrongtype = true;
		}
	}
	 else 
	{
		wrongtype = true;
	}
	if ((wrongtype))
	{
		throw Error.ArgumentError("VULCANRTFUNCS.FUNCTIONS:MAX", "u2", 1, SR.GetString("InvalidArgType"), new __Array(new __Usual[]{u1, u2}));
	}
	result = temp;
	return result;
}
/// <summary>Compare two values and return the smaller of the values of the same type.</summary>

public static Vulcan.__Usual Min(Vulcan.__Usual u1, Vulcan.__Usual u2)
{
	Vulcan.__Usual result;
	Vulcan.__Usual temp=default(Vulcan.__Usual);
	bool wrongtype=false;
	if ((u1.IsNumeric))
	{
		if ((u2.IsNumeric))
		{
			if ((u1.IsFloat || u2.IsFloat))
			{
				// IsFloat does not mean IsDecimal, but if it is IsDecimal, we need to be handled as well
				temp = (Vulcan.__Usual)(Math.Min((double)(__VOFloat) u1, (double)(__VOFloat) u2));
			}
			 else 
			if ((u1.IsInt64 || u2.IsInt64))
			{
				temp = (Vulcan.__Usual)(Math.Min((Int64)u1, (Int64)u2));
			}
			 else 
			{
				temp = (Vulcan.__Usual)(Math.Min((Int32)u1, (Int32)u2));
			}
		}
		 else 
		{
			wrongtype = true;
		}
	}
	 else 
	if ((u1.IsDate))
	{
		if ((u2.IsDate))
		{
			temp = ((__VODate)u1 <= (__VODate)u2 ? u1 : u2);
		}
		 else 
		{
			wrongtype = true;
		}
	}
	 else 
	if ((u1.IsString))
	{
		if ((u2.IsString))
		{
			temp = (__StringCompare((string)u1, (string)u2) < 0 ? u1 : u2);
		}
		 else 
		{
			wrongtype = true;
		}
	}
	 else 
	{
		wrongtype = true;
	}
	if ((wrongtype))
	{
		throw Error.ArgumentError("VULCANRTFUNCS.FUNCTIONS:MIN", "u2", 1, SR.GetString("InvalidArgType"), new __Array(new __Usual[]{u1, u2}));
	}
	result = temp;
	return result;
}
/// <summary>Convert a binary string containing an Date value to a Date</summary>

public static Vulcan.__VODate Bin2Date(string c)
{
	Vulcan.__VODate result=(__VODate)(uint)Bin2L(c);
	return result;
}
/// <summary>Convert a binary string containing a Dword value to a Dword</summary>

public static uint Bin2DW(string c)
{
	uint result = (uint)Bin2L(c);
	return result;
}
/// <summary>Convert a binary string containing an Short Int value to a Int</summary>

public static short Bin2I(string c)
{
	short result = 0;
	if (!(c.Length < 2))
	{
		byte[] buffer = new byte[2];
		buffer[0] = (byte)(c[(0)] & 0xff);
		buffer[1] = (byte)(c[(1)] & 0xff);
		result = BitConverter.ToInt16(buffer, 0);
	}
	return result;
}
/// <summary>Convert a binary string containing a Long Int value to a Int</summary>

public static int Bin2L(string c)
{
	int result = 0;
	if (!(c.Length < 4))
	{
		byte[] buffer = new byte[4];
		buffer[0] = (byte)(c[(0)] & 0xff);
		buffer[1] = (byte)(c[(1)] & 0xff);
		buffer[2] = (byte)(c[(2)] & 0xff);
		buffer[3] = (byte)(c[(3)] & 0xff);
		result = BitConverter.ToInt32(buffer, 0);
	}
	return result;
}
/// <summary>Convert a binary string containing a logical value to a Logic value</summary>

public static bool Bin2Logic(string c)
{
	bool result=(string.IsNullOrEmpty(c) || c[(0)] == 0? 0: 1) != 0;
	return result;
}
/// <summary>Retrieves a BLOB value from the current record.</summary>

[ClipperCallingConvention(new string[] { "nFieldNo", "nStart", "nLen" })]

public static Vulcan.__Usual BLOBGet(params Vulcan.__Usual[] a)
{
	Vulcan.__Usual result;
	Vulcan.__Usual nFieldNo = default(Vulcan.__Usual);
	Vulcan.__Usual nStart = default(Vulcan.__Usual);
	Vulcan.__Usual nLen = default(Vulcan.__Usual);
	if (a != null && a.Length > 0)
	{
		nFieldNo = a[0];
		if (a.Length > 1)
		{
			nStart = a[1];
			if (a.Length > 2)
			{
				nLen = a[2];
			}
		}
	}
	result = DBInfo(216, __Usual.op_Implicit(new object[]{__Usual.ToObject(nFieldNo), __Usual.ToObject(nStart), __Usual.ToObject(nLen)}));
	return result;
}
/// <summary>Convert a binary string containing a Ptr value to a Ptr</summary>

public static unsafe void* Bin2Ptr(string c)
{
	void* result = (void*)Bin2L(c);
	return result;
}
	}
}
