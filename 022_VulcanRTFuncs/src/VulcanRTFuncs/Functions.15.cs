/*
 * Supplies runtime functions for a dialect that passes loosely typed __Usual values: selecting a
 * work area, building a field transfer map between two RDD databases, filling the shared error
 * record, and answering process, environment, registry and call-stack queries. Most of the other
 * public members exist only so old calls still resolve, and they return a fixed value or do
 * nothing. The three error helpers all clear and refill Runtime.State.ErrInfo, so the last helper
 * called decides its content. The registry helpers pair up: the setters try the user hive on every
 * call, and the readers look there before the machine hive. The ProcName and ProcLine overloads
 * add one to the frame offset at each hop, so activation 0 means the caller of whichever overload
 * was used.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using RDD = Vulcan.RDD;
using Runtime = Vulcan.Runtime;

namespace VulcanRTFuncs
{
	public unsafe sealed partial class Functions
	{
		/// <summary>
		/// Unpacks a Clipper-style argument list. A missing, null or empty array leaves xValue NIL,
		/// which changes nothing and returns the current area number from VODBGetSelect. A symbol
		/// is looked up as an alias, a string goes through the one-character rules below, and any
		/// other value is taken as an area number. The result is whatever number the chosen VODB
		/// call produced.
		/// </summary>
		[ClipperCallingConvention(new string[] { "xValue" })]
		internal static UInt32 SelectArea(params __Usual[] a)
		{
		    // These are the type codes compared against UsualType(xValue). Only these two get
		    // special handling; every other type falls to the numeric default branch.
		    const UInt32 UsualTypeString = 7;
		    const UInt32 UsualTypeSymbol = 10;
		    UInt32 res;
			__Usual xValue = __Usual._NIL;
		    if (a != null && a.Length > 0)
		    {
		        xValue = a[0];
		    }
			if (IsNil(xValue))
			    res = VODBGetSelect();
			else
			{
				UInt32 dwAlias;

				switch (UsualType(xValue))
				{
					case UsualTypeSymbol:
						dwAlias = VODBSymSelect((__Symbol) xValue);
						break;
					case UsualTypeString:
						dwAlias = 0;

						// Only a one-character string can name an area directly. Longer strings
						// skip ahead with dwAlias still 0 and end in the alias lookup.
						if (((string) xValue).Length == 1)
						{
							dwAlias = (UInt32) Val((string) xValue);

							// Letters A to J, in either case (codes above 0x40 and below 0x4B),
							// replace the Val result with areas 1 to 10. For example, "b" gives
							// 0x42 - 0x40 = 2. A digit such as "3" fails this test and keeps its
							// Val result of 3.
							UInt32 temp = Asc(Upper((string) xValue));
							if (temp > 0x40 && temp < 0x4B)
								dwAlias = temp - 0x40;
						}

						// Zero also means no number was found, so the literal "0" is checked
						// separately to let it reach VODBSetSelect(0). Any other string that left
						// 0, for example "CUSTOMER", is turned into a symbol and selected by
						// alias.
						if (dwAlias != 0 || ((__Usual) "0") == xValue)
							dwAlias = VODBSetSelect((int) dwAlias);
						else
							dwAlias = VODBSymSelect((__Symbol) (string) xValue);
						break;
					default:
						// Any other type, such as a numeric area, is converted with an int cast
						// and selected by number.
						dwAlias = VODBSetSelect((int) xValue);
						break;
				}
                res = dwAlias;
			}
		    return res;
		}
		[Obsolete("'VarGet()' is not supported", true)]
		public static __Usual VarGet(string cVar)
		{
			__Usual res = __Usual._NIL;
			return res;
		}

		//---- Utility procedures


		internal static bool BuildTransferMap(RDD.DBTRANSINFO dbti, _FIELDNAMES lpfn, RDD.RDDBase src, RDD.RDDBase dst)
		{
			// Maps each named field to its 0-based position in src and dst, writing the pairs into
			// dbti.lpTransItems. The result tells whether both tables share an identical layout.
			// The single object o receives every Info and FieldInfo result in turn.
			object o = null;
			src.Info(RDD.DBInfo.DBI_FCOUNT, ref o);
			UInt32 dwCountOne = (UInt32) System.Convert.ToUInt32(o);

			dst.Info(RDD.DBInfo.DBI_FCOUNT, ref o);
			UInt32 dwCountTwo = (UInt32) System.Convert.ToUInt32(o);

			// The layout can only count as identical if the requested item count equals both field
			// counts. For example, 5 requested against tables of 5 and 6 fields is false from the
			// start.
			bool lSame = ((dbti.uiItemCount == dwCountOne) && (dwCountOne == dwCountTwo));

			UInt32 dwItems = 1;
            UInt32 dwItem;
			UInt32 dwIdxOne = 0;
			UInt32 dwIdxTwo = 0;
			// dwItem walks the name list 1-based. dwItems is the next free slot in lpTransItems,
			// also 1-based, and it advances only for fields found in both tables.
			for (dwItem = 1; dwItem <= (int) lpfn.uiFieldCount; dwItem++)
			{
				src.FieldIndex(lpfn.lpbName[(int) dwItem - 1], ref dwIdxOne);
				dst.FieldIndex((lpfn.lpbName[(int) dwItem - 1]), ref dwIdxTwo);

				// FieldIndex leaves 0 for a name it did not find. Such a field is left out of the
				// map and rules out an identical layout.
				if ((dwIdxOne == 0) || (dwIdxTwo == 0))
				{
					lSame = false; // Field missing in one database
				}
				else
				{
					// FieldIndex gives 1-based positions; the transfer items store them 0-based.
					dbti.lpTransItems[(int)dwItems - 1].uiSource = dwIdxOne - 1;
					dbti.lpTransItems[(int)dwItems - 1].uiDest    = dwIdxTwo  - 1;
					dwItems++;
					if (lSame)
					{
						src.FieldInfo(dwIdxOne - 1, RDD.DBFieldInfo.DBS_STRUCT, ref o);
						RDD.DBFFIELD dbffieldOne = (RDD.DBFFIELD) o;
						dst.FieldInfo(dwIdxTwo - 1, RDD.DBFieldInfo.DBS_STRUCT, ref o);
						RDD.DBFFIELD dbffieldTwo = (RDD.DBFFIELD) o;

						// Once false, lSame stays false. It also needs the field to sit at the
						// same position in both tables with DBS_STRUCT descriptions of the same
						// type. So fields A,B in src and B,A in dst still map correctly, but the
						// method returns false.
						lSame = ((dwIdxOne == dwIdxTwo) && dbffieldOne.SameTypeAs(dbffieldTwo));
					}
				}
			}

			// Example: three names where the second is missing in dst fill two slots. dwItems ends
			// at 3, so uiItemCount becomes 2 and the result is false.
			dbti.uiItemCount = dwItems - 1;

			return lSame;
		}


		/// <summary>
		/// Returns the value as a Codeblock, or null when it holds anything else, so callers can
		/// test for null instead of casting.
		/// </summary>
		internal static Codeblock AsCodeBlock(__Usual u)
		{
			Codeblock res;
			if (u.IsCodeBlock)
			{
				res = (Codeblock)u;
			}
			else
			{
				res = null;
			}
			return res;
		}
		/// <summary>
		/// Returns true whatever database or block is passed.
		/// </summary>
		internal static bool CanRunCodeBlock(RDD.RDDBase db, Codeblock cb)
		{
			bool res = true;
			return res;
		}

		//---- Utility procedures


		public static Runtime.ErrorInfo _VODBErrInfoPtr()
		{
			// Returns Runtime.State.ErrInfo, the record that the Set...Error helpers below fill
			// in.
			Runtime.ErrorInfo res = Vulcan.Runtime.State.ErrInfo;
			return res;
		}

		public static Error ErrorBuild(Runtime.ErrorInfo errinfo)
		{
			// Wraps the given record in a new Error object, for instance the record
			// _VODBErrInfoPtr returns after a helper has filled it.
			Error res = new Error(errinfo);
			return res;
		}

		internal static void SetErrorInfoWithArgs(string funcName, UInt32 subcode, string argName, UInt32 argNum, __Array args )
		{	 
			// Describes an argument error in the DBCMD subsystem with severity 2 and generic code
			// EG_ARG. The caller supplies the subcode, the failing argument's name and 1-based
			// number, and the full argument list.
			Runtime.ErrorInfo info = Vulcan.Runtime.State.ErrInfo;

			// Clear runs first so fields left by an earlier error do not carry over into this one.
			info.Clear();

			info.SubSystem	= "DBCMD";
			info.Severity	=  2; 
		    info.GenCode    =  (UInt32)Runtime.GenCodes.EG_ARG;
		    info.SubCode    =  subcode;
		    info.Arg        =  argName;
		    info.ArgNum     =  argNum;
		    info.FuncSym    =  funcName;
        
		    UInt32 i;
		    // Copies the 1-based __Array into a 0-based object array of the same length. An empty
		    // array yields an empty Args.
		    info.Args       = new object[ ALen(args) ];
		    for(i=1; i<=ALen(args); i++)
		        ((object[]) info.Args)[ i-1 ] = __Usual.ToObject( args.__GetElement( (int) i-1 ) );
		}

		internal static void SetErrorInfo(string funcName, UInt32 subcode, string argName, UInt32 argNum) {
		    // Form with no argument values. It passes an empty array, so Args becomes a
		    // zero-length array instead of keeping older content.
		    SetErrorInfoWithArgs(funcName, subcode, argName, argNum, new __Array(new __Usual[0]));
		}

		internal static void SetDbCmdError(string funcName)
		{	 
			// Records a no-table condition (EG_NOTABLE, subcode 1050) in DBCMD for funcName. Arg,
			// ArgNum and Args stay as Clear left them.
			Runtime.ErrorInfo info = Vulcan.Runtime.State.ErrInfo;
			
	    	info.Clear();

	    	info.SubSystem	= "DBCMD";
		    info.Severity	=  2; 
		    info.GenCode	= (UInt32)Runtime.GenCodes.EG_NOTABLE;
		    info.SubCode	=  1050;
		    info.FuncSym	=  funcName;
		}

		internal static void SetBaseError(string funcName, UInt32 subcode)
		{	 
			// Same pattern as the DBCMD helpers, but in the BASE subsystem with EG_SYNTAX and a
			// caller-supplied subcode.
			Runtime.ErrorInfo info = Vulcan.Runtime.State.ErrInfo;

			info.Clear();

			info.SubSystem	= "BASE";
			info.Severity	=  2; 
		    info.GenCode	=  (UInt32)Runtime.GenCodes.EG_SYNTAX;
		    info.SubCode	=  subcode;
		    info.FuncSym	=  funcName;
		}


		/// <summary>
		/// An Obsolete attribute with true turns any call into a compile error, so bodies like this
		/// one only satisfy the signature. Entries without true still compile with a warning and
		/// run their fixed result.
		/// </summary>
		[Obsolete("'ExitVOThread()' is not supported. Use System.Threading.Thread to manipulate threads", true)]
		public static void ExitVOThread(Int32 nExitCode)
		{
		}


		[Obsolete("'_GetCmdShow()' is not supported and always returns SW_SHOWNORMAL")]
		public static UInt32 _GetCmdShow()
		{
			// Returns 1 to every caller.
			UInt32 res = 1;
 			return res;
		}

		[Obsolete("'_GetFirstParam()' is not supported", true)]
		public static __Usual _GetFirstParam(ref void* pptrStart, void* ptrFirst, UInt32 dwTypeFirst, UInt32 dwType)
		{
			__Usual res = __Usual._NIL;
			return res;
		}

		[Obsolete("'_GetNextParam()' is not supported", true)]
		public static __Usual _GetNextParam(ref void* pptrStart, UInt32 dwType)
		{
			__Usual res = __Usual._NIL;
			return res;
		}

		public static bool IsCodeBlock(__Usual u)
		{
		    bool res = u.IsCodeBlock;
			return res;
		}
 
		[Obsolete("'_VOFreeLibrary()' is not supported. Assemblies cannot be unloaded.", true)]
		public static bool _VOFreeLibrary(void* hModule)
		{
			bool res = false;
			return res;
		}


		[Obsolete("'Ansi2OemA()' is not supported, use Ansi2Oem() or Ansi2OemBuff() instead", true)]
		public static string Ansi2OemA(string c)
		{
			string res = c;
			return res;
		}

		/// <summary>
		/// Unpacks up to three arguments like the other Clipper-style entries, but uses only the
		/// first. It is cast to __Array and returned; the method and class symbols are ignored.
		/// </summary>
		[ClipperCallingConvention(new string[] { "a", "symMethod", "symClassName" })]
		[Obsolete("'ASendClass()' is not supported", true)]
		public static __Array ASendClass(params __Usual[] a)
		{
		    __Array res;
			__Usual o = __Usual._NIL;
			__Usual symMethod = __Usual._NIL;
			__Usual symClassName = __Usual._NIL;

		    if (a != null && a.Length > 0)
		    {
		        o = a[0];
		        if (a.Length > 1)
		        {
		            symMethod = a[1];
		            if (a.Length > 2)
		            {
		                symClassName = a[2];
		            }
		        }
		    }
		    res = (__Array) o;
			return res;
		}

		[Obsolete("Bin2F() is not supported, use Bin2Real8() instead", true)]
		public static __VOFloat Bin2F(string c)
		{
			// Returns a zero float whatever c holds.
			__VOFloat res = new __VOFloat(0, 0, 0);
			return res;
		}

		[Obsolete("'Collect()' is not supported and has no effect")]
		public static void Collect()
		{
		}

		[Obsolete("'CollectCount()' is not supported", true)]
		public static UInt32 CollectCount()
		{
			UInt32 res = 0u;
			return res;
		}

		[Obsolete("'CollectForced()' is not supported and has no effect")]
		public static void CollectForced()
		{
		}

		[Obsolete("'CreateGCDump()' is not supported", true)]
		public static UInt32 CreateGCDump(void* pDump, UInt32 nValType)
		{
			UInt32 res = 0u;
			return res;
		}

		[Obsolete("'CreateVOThread()' is not supported. Use System.Threading.Thread to create threads", true)]
		public static void* CreateVOThread(void* pSecAttr, UInt32 nStackSize, void* pFunc, void* pParam, 
			UInt32 dwFlags, UInt32* pdwID)
		{
			return (void*) 0;
		}

		[Obsolete("'DBToSB()' is not supported", true)]
		public static string DBToSB(string s)
		{
			string res = s;
			return res;
		}

		[Obsolete("'DynCheckError()' is not supported and always returns 0")]
		public static UInt32 DynCheckError()
		{
			UInt32 res = 0u;
			return res;
		}

		[Obsolete("'DynInfoFree()' is not supported", true)]
		public static UInt32 DynInfoFree()
		{
			UInt32 res = 0u;
			return res;
		}
		
		[Obsolete("'DynInfoMax()' is not supported", true)]
		public static UInt32 DynInfoMax()
		{
			UInt32 res = 0u;
			return res;
		}

		[Obsolete("'DynInfoSize()' is not supported", true)]
		public static UInt32 DynInfoSize()
		{
			UInt32 res = 0u;
			return res;
		}

		[Obsolete("'DynInfoUsed()' is not supported", true)]
		public static UInt32 DynInfoUsed()
		{
			UInt32 res = 0u;
			return res;
		}

		[Obsolete("'DynProtect()' is not supported", true)]
		public static bool DynProtect(bool lSet)
		{
			bool res = false;
			return res;
		}

		[Obsolete("'DynSize()' is not supported", true)]
		public static UInt32 DynSize()
		{
			UInt32 res = 0u;
			return res;
		}

		[Obsolete("DynToOldSpaceArray() is not supported", true)]
		public static __Array DynToOldSpaceArray(__Array a)
		{
			__Array res = null;
			return res;
		}

		[Obsolete("DynToOldSpaceFloat() is not supported (FLOAT is not a reference type in Vulcan.NET)", true)]
		public static __VOFloat DynToOldSpaceFloat(__VOFloat f)
		{
			__VOFloat res = new __VOFloat(0, 0, 0);
			return res;
		}

		[Obsolete("DynToOldSpaceObject() is not supported", true)]
		public static object DynToOldSpaceObject(object o)
		{
			object res = null;
			return res;
		}

		[Obsolete("DynToOldSpaceString() is not supported (System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi() may be a possible alternative)", true)]
		public static string DynToOldSpaceString(string s)
		{
			string res = null;
			return res;
		}

		[Obsolete("'DynUnlock()' is not supported and has no effect")]
		public static void DynUnLock()
		{
		}



		[ClipperCallingConvention(new string[] { "w" })]
		[Obsolete("ErrorCount() is not supported", true)]
		public static UInt32 ErrorCount(params __Usual[] a)
		{
			UInt32 res;
			__Usual w = __Usual._NIL;
		    if (a != null && a.Length > 0)
		    {
		        w = a[0];
		    }
		    res = 0;
			return res;
		}

		[Obsolete("ErrorFunc() is not supported", true)]
		public static __Usual ErrorFunc(void* ptrErrInfo)
		{
			__Usual res = __Usual._NIL;
			return res;
		}

		[Obsolete("ErrorGen() is not supported", true)]
		public static void ErrorGen()
		{
		}

		[Obsolete("F2Bin() is not supported, use Real82Bin() instead", true)]
		public static string F2Bin(__VOFloat n)
		{
			string res = "";
			return res;
		}

		[Obsolete("'FxOpen()' is not currently supported", true)]
		public static void* FxOpen(string cFile, UInt32 dwMode, string cPath)
		{
			// Returns -1 cast to a pointer, not an opened handle.
			return (void*) -1;
		}

		[Obsolete("'InCollect()' is not supported and always returns FALSE")]
		public static bool InCollect()
		{
			bool res = false;
			return res;
		}

		[Obsolete("'IsDynPtr()' is not supported", true)]
		public static bool IsDynPtr(void* ptrVar)
		{
			bool res = false;
			return res;
		}

		[Obsolete("'IsOldSpaceArray()' is not supported and always returns FALSE")]
		public static bool IsOldSpaceArray(__Array a)
		{
			bool res = false;
			return res;
		}

		[Obsolete("'IsOldSpaceObject()' is not supported and always returns FALSE")]
		public static bool IsOldSpaceObject(object o)
		{
			bool res = false;
			return res;
		}

		[Obsolete("'IsOldSpaceString()' is not supported and always returns FALSE")]
		public static bool IsOldSpaceString(string c)
		{
			bool res = false;
			return res;
		}

		[Obsolete("'MAssign()' is not supported", true)]
		public static __Usual MAssign(string cExp, __Usual xValue)
		{
			__Usual res = __Usual._NIL;
			return res;
		}

		[Obsolete("'MemGrpAlloc()' is not supported, returning MemAlloc in stead", true)]
		public static void* MemGrpAlloc(UInt32 nGroup, UInt32 nSize)
		{
			// Ignores nGroup and forwards the size to MemAlloc.
			void* res = MemAlloc(nSize);
			return res;
		}

		[Obsolete("'MemGrpCAlloc()' is not supported, returning MemCAlloc in stead", true)]
		public static void* MemGrpCAlloc(UInt32 nGroup, UInt32 wCount, UInt32 wElSize)
		{
			// Likewise ignores nGroup and forwards the count and element size to MemCAlloc.
			void* res = MemCAlloc(wCount, wElSize);
			return res;
		}

		[Obsolete("'MemGrpClose()' is not supported", true)]
		public static UInt32 MemGrpClose(UInt32 dwGroup)
		{
			UInt32 res = 0u;
			return res;
		}

		[Obsolete("'MemGrpOpen()' is not supported", true)]
		public static UInt32 MemGrpOpen()
		{
			UInt32 res = 0u;
			return res;
		}

		[Obsolete("'Memory()' is not supported", true)]
		public static UInt32 Memory(Int32 iFunc)
		{
			UInt32 res = 0u;
			return res;
		}

		[Obsolete("'MemVarBlock()' is not supported", true)]
		public static object MemVarBlock(string cVar)
		{
			object res = null;
			return res;
		}

		/// <summary>
		/// Obsolete with false only warns, so existing calls still compile and get 0.
		/// </summary>
		[Obsolete("'SetMaxDynSize()' is not supported and has no effect", false)]
		public static UInt32 SetMaxDynSize(UInt32 dwBytes)
		{
			UInt32 res = 0u;
			return res;
		}

		[Obsolete("'MemVarBlockSym()' is not supported", true)]
		public static object MemVarBlockSym(__Symbol cVar)
		{
			object res = null;
			return res;
		}

		[Obsolete("'MemVarGet()' is not supported", true)]
		public static __Usual MemVarGet(string cVar)
		{
			__Usual res = __Usual._NIL;
			return res;
		}

		[Obsolete("'MemVarPut()' is not supported", true)]
		public static __Usual MemVarPut(string cVar, __Usual uValue)
		{
			__Usual res = __Usual._NIL;
			return res;
		}

		[Obsolete("'MemWalk()' is not supported and always returns TRUE")]
		public static bool MemWalk()
		{
			bool res = true;
			return res;
		}




		[Obsolete("'Oem2OAnsiA()' is not supported, use Oem2Ansi() or Oem2AnsiBuff() instead", true)]
		public static string Oem2OAnsiA(string c)
		{
			string res = c;
			return res;
		}

		[Obsolete("'OldSpaceFreeArray()' is not supported and has no effect")]
		public static void OldSpaceFreeArray(__Array a)
		{
		}

		[Obsolete("'RegisterAxit()' is not supported and has no effect.  Destructor method are registered automatically by the CLR.")]
		public static void RegisterAxit(Object o)
		{
		}


		[Obsolete("'RegisterKid()' is not supported. Use System.Runtime.InteropServices.GCHandle instead.", true)]
		public static void RegisterKid(Object o, Int32 count, bool isPoly)
		{
		}


		[Obsolete("'SBToDB()' is not supported", true)]
		public static string SBToDB(string s)
		{
			string res = s;
			return res;
		}

		[ClipperCallingConvention(new string[] { "o", "symMethod", "symClassName" })]
		[Obsolete("'SendClass()' is not supported", true)]
		public static __Usual SendClass(params __Usual[] a)
		{
			__Usual res;
			__Usual o = __Usual._NIL;
			__Usual symMethod = __Usual._NIL;
			__Usual symClassName = __Usual._NIL;

		    if (a != null && a.Length > 0)
		    {
		        o = a[0];
		        if (a.Length > 1)
		        {
		            symMethod = a[1];
		            if (a.Length > 2)
		            {
		                symClassName = a[2];
		            }
		        }
		    }
		    res = __Usual._NIL;
		    return res;

		}

		[ClipperCallingConvention(new string[] { })]
		[Obsolete("'SetErrorLog()' is not supported", true)]
		public static Boolean SetErrorLog(params __Usual[] a)
		{
			Boolean res = false;
			return res;
		}


		[ClipperCallingConvention(new string[] { })]
		[Obsolete("'SetDefaultDir()' is not supported", true)]
		public static void SetDefaultDir(params __Usual[] a)
		{
		}

		[ClipperCallingConvention(new string[] { })]
		[Obsolete("'GetDefaultDir()' is not supported", true)]
		public static String GetDefaultDir(params __Usual[] a)
		{
			string res = "";
			return res;
		}


		[Obsolete("'SetKidStackSize()' is not supported and has no effect", false)]
		public static UInt32 SetKidStackSize(UInt32 dwBytes)
		{
			UInt32 res = 0u;
			return res;
		}

		[Obsolete("'SetMaxDynSpace()' is not supported and has no effect", false)]
		public static UInt32 SetMaxDynSpace(UInt32 dwBytes)
		{
			UInt32 res = 0u;
			return res;
		}

		[Obsolete("'SetMaxRegisteredAxitMethods()' is not supported and has no effect", false)]
		public static UInt32 SetMaxRegisteredAxitMethods(UInt32 dwCount)
		{
			UInt32 res = 0u;
			return res;
		}

		[Obsolete("'SetMaxRegisteredKids()' is not supported and has no effect", false)]
		public static UInt32 SetMaxRegisteredKids(UInt32 dwCount)
		{
			UInt32 res = 0u;
			return res;
		}

		[Obsolete("'SetMaxThreadDynSize()' is not supported and has no effect", false)]
		public static UInt32 SetMaxThreadDynSize(UInt32 dwBytes)
		{		
			UInt32 res = 0u;
			return res;
		}

		[Obsolete("'StrEvaluate()' is not supported", true)]
		public static string StrEvaluate(string s)
		{
			string res = s;
			return res;
		}

		[Obsolete("'SysObject()' is not supported", true)]
		public static __Usual SysObject()
		{
			__Usual res = __Usual._NIL;
			return res;
		}


		[Obsolete("'SysObject()' is not supported", true)]
		public static __Usual SysObject(object oSys)
		{
			__Usual res = __Usual._NIL;
			return res;
		}

		[Obsolete("'ToHira()' is not supported", true)]
		public static string ToHira(string s)
		{
			string res = s;
			return res;
		}

		[Obsolete("'ToToJNum()' is not supported", true)]
		public static string ToJNum(string s)
		{
			string res = s;
			return res;
		}

		[Obsolete("'ToKata()' is not supported", true)]
		public static string ToKata(string s)
		{
			string res = s;
			return res;
		}

		[Obsolete("'UnregisterKid()' is not supported", true)]
		public static void UnRegisterKid(Object o)
		{
		}

		
		[Obsolete("'VarPut()' is not supported", true)]
		public static __Usual VarPut(string cVar, __Usual uValue)
		{
			__Usual res = __Usual._NIL;
			return res;
		}


		public static UInt32 ErrorLevel()
		{
			// Reads the shared ErrorLevelSetting without changing it.
			UInt32 res = ErrorLevelSetting;
			
			return res;
		}

		public static UInt32 ErrorLevel( UInt32 dwNewSetting)
		{
			UInt32 res;
			// Stores the new level and returns the previous one, so a caller can restore it. With
			// the setting at 1, ErrorLevel(3) returns 1, and a later ErrorLevel() returns 3.
			UInt32 dwOldErrorLevel = ErrorLevelSetting;

			ErrorLevelSetting = dwNewSetting;

			res = dwOldErrorLevel;

			return res;
		}


		public static __Usual _GetCmdLine()
		{
			// Returns the whole process command line, program path included, as one string wrapped
			// in a __Usual.
			__Usual res = System.Environment.CommandLine;
			return res;
		}

		public static String GetEnv(string c)
		{
			String res;
			// Gives null, not an empty string, when the variable does not exist.
			res = System.Environment.GetEnvironmentVariable(c);
			return res;
		}

		public static String NetName()
		{
			String res;
			res = System.Environment.MachineName;
			return res;
		}

		public static string OS(params object[] args)
		{
			string res;
			string verStr;
			OperatingSystem os;

			// Builds a display name from Environment.OSVersion, then formats it together with the
			// numeric version parts.
			verStr = "";
			os = System.Environment.OSVersion;
			if(os.Platform == PlatformID.Win32S) {
				verStr = "Win32s on Windows 3.1";
			} else
				if(os.Platform == PlatformID.Win32Windows) {
				if(os.Version.Major == 4) {
					if(os.Version.Minor == 0) {
						verStr = "Windows 95";
					} else
						if(os.Version.Minor == 10) {
						verStr = "Windows 98";
						if(os.Version.Build == 2222) { verStr = "Windows 98 SE";}
					} else
						if(os.Version.Minor == 90) {
						verStr = "Windows ME";
					}
				}
			} else
				if(os.Platform == PlatformID.Win32NT) {
				verStr = "Windows NT";
				// Passing any argument at all switches to detailed naming. Without one, every 5.x
				// system reports the 2000 name. Example: version 5.1 gives "Windows 2000" for OS()
				// but "Windows XP" for OS(true).
				if(args.Length == 0) {
					if(os.Version.Major == 5) { verStr = "Windows 2000"; }
				} else if (os.Version.Major == 5) {
					switch( os.Version.Minor ) {
						case  0: 
							verStr = "Windows 2000"; 
							break;
						case  1: 
							verStr = "Windows XP"; 
							break;
						case  2: 
							verStr = "Windows 2003 Server"; 
							break;
						default:	
							verStr = os.ToString();
							break;
					}   
				} else {
					verStr = os.ToString();
				}
			} else {
				// Platforms not matched above use OperatingSystem.ToString(). A Win32Windows
				// version other than 4.0, 4.10 or 4.90 leaves verStr empty.
				verStr = os.ToString();
			}
			// The "OSVersion" resource string receives five values: the name, then major, minor,
			// build and revision.
			res =String.Format( SR.GetString("OSVersion"), verStr, os.Version.Major, os.Version.Minor, os.Version.Build, os.Version.Revision) ;
			return res;
		}

		public static string Version()
		{
			string res;
			
			// Fixed text, not read from any assembly metadata.
			res = @"Vulcan.NET 2.0.212.0";
			
			return res;
		}

		public static void _Quit()
		{
		    // Asks the main window to close, then ends the process with exit code 0 without
		    // waiting for the window.
		    System.Diagnostics.Process.GetCurrentProcess().CloseMainWindow();
		    System.Environment.Exit(0);
		}


		public static void __pause(string entity, int line )
		{
			// Blocks on a modal OK/Cancel box showing the entity and line. OK continues; Cancel
			// ends the process through _Quit.
			if (System.Windows.Forms.MessageBox.Show(
				entity + ", Line " + line, 
				"pause()", 
				System.Windows.Forms.MessageBoxButtons.OKCancel,
				System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Cancel)
				_Quit();
		}

		public static void __run( string cmd )
		{
			// Splits a command string into program and arguments and starts it. A null or empty
			// cmd does nothing.
			string args = "";
			if ( (!string.IsNullOrEmpty(cmd))) {
				int i;

				// A leading quote marks a program path that may contain spaces. The text between
				// the quotes becomes the program, and everything after the closing quote, leading
				// space included, becomes the arguments. For example, "\"C:\\My App\\a.exe\" -x"
				// runs C:\My App\a.exe with " -x". Without a closing quote, the whole string,
				// quote included, is passed as the program.
				if (cmd.StartsWith("\"")) {
					i = cmd.IndexOf('"',1 /* start searching after leading quote */);
					if (i > -1) {
						args = cmd.Substring( i+1 );
						cmd = cmd.Substring( 1, i-1 );
					}
				} else {
					// Unquoted, the first space splits the string: "notepad a.txt" runs notepad
					// with "a.txt". A string with no space has no arguments.
					i = cmd.IndexOf(' ');
					if (i > -1) {
						args = cmd.Substring( i+1);
						cmd = cmd.Substring( 0, i );
					}
				}

				// When there are no arguments, the one-argument Process.Start overload is used.
				if ( (!string.IsNullOrEmpty(args))) {
					System.Diagnostics.Process.Start( cmd, args );
				} else {
					System.Diagnostics.Process.Start( cmd );
				}
			}
			return;
		}

        public static string _ExecName()
        {
            // Full path of the running executable as Windows Forms reports it.
            string strFileName = System.Windows.Forms.Application.ExecutablePath;
            return strFileName;
        }


		public static string  ExecName(bool lFull)
		{
			string res = "";
			uint pos ;

			res = _ExecName() ;
			if  (!( lFull )){
				// Without lFull, keeps only the part after the last backslash. For
				// "C:\\App\\run.exe", RAt finds position 7 and SubStr2 from 8 gives "run.exe". A
				// name with no backslash is returned whole.
				pos = RAt("\\",res) ;
				if  ((  pos != 0 )  ){
					res = SubStr2(res,pos +1) ;
				}

			}
            return res;
		}

		public static string ModuleName(bool lFull)
		{
			string res;
			// Gives the same result as ExecName; there is no separate module lookup.
			res = ExecName(lFull);
			return res;
		}

        public static string TruePath(string cFile)
        {
			string res;
			uint posBlank;
			string strPathName;

			strPathName = "";
			// Keeps the directory part including its trailing backslash, so "C:\\Data\\x.dbf"
			// gives "C:\\Data\\". A name with no backslash comes back unchanged, not empty.
			posBlank = RAt(@"\", cFile);

			if (posBlank == 0)
				strPathName = cFile;
			else
				strPathName = SubStr(cFile, 1, posBlank);

			res = strPathName;
			return res;
        }

        public static string GetMimeType(string sFileName)
        {
			string res;
			uint posBlank;
			string ext;

			ext = "";
			// The extension is taken from the last dot, dot included, so "report.final.pdf"
			// becomes ".pdf". Without a dot, the whole name is used as the key.
			posBlank = RAt2(@".", sFileName);
			if (posBlank != 0)
				ext = SubStr(sFileName, posBlank);
			else
				ext = sFileName;

#pragma warning disable XS0030
			// A missing key makes Registry.GetValue return null, and a missing value returns the
			// "" default. Either way the result is a string, empty when no type is registered.
			res = (Microsoft.Win32.Registry.GetValue(@"HKEY_CLASSES_ROOT\" + ext, "Content Type", "") ?? "").ToString();
#pragma warning restore XS0030

			return res;
        }








		//---- Visual Objects Registry procedures

        public static uint QueryRTRegInt(string cSubKey, string cKeyName)
        {
			// Reads a DWORD setting under the runtime's application key, first in
			// HKEY_CURRENT_USER and then in HKEY_LOCAL_MACHINE, with the optional subkey appended
			// to both. Only the machine read is inside try, so an exception from the user read
			// reaches the caller.
			uint res;
            string keyName = "";
            keyName = @"HKEY_CURRENT_USER\Software\ComputerAssociates\CA-Visual Objects Applications";
			if ( (!string.IsNullOrEmpty(cSubKey)))
			{
				keyName = keyName + @"\" + cSubKey;
			}

			Object o = Microsoft.Win32.Registry.GetValue(keyName, cKeyName, null);
			if (o == null) {
	            keyName = @"HKEY_LOCAL_MACHINE\Software\ComputerAssociates\CA-Visual Objects Applications";
				if ( (!string.IsNullOrEmpty(cSubKey)))
				{
					keyName = keyName + @"\" + cSubKey;
				}
                try {
				    o = Microsoft.Win32.Registry.GetValue(keyName, cKeyName, null);
                } catch {}
				// A failed or empty machine lookup becomes 0, the same as a stored 0.
				if (o == null) o = 0;
			}
            // DWORD values come back as int. Reinterpreting the bits keeps large values, so a
            // stored -1 reads as 4294967295 instead of failing in Convert.ToUInt32.
            if (o is int) o = unchecked((uint)(int)o);
            res = System.Convert.ToUInt32(o);
            return res;
        }

        public static String QueryRTRegString(String cSubKey, String cKeyName)
        {
            // String counterpart of QueryRTRegInt with the same hive order. It yields "" when
            // neither hive has the value.
            String res;
            String keyName = "";
            keyName = @"HKEY_CURRENT_USER\Software\ComputerAssociates\CA-Visual Objects Applications";
            if ((!string.IsNullOrEmpty(cSubKey)))
            {
                keyName = keyName + @"\" + cSubKey;
            }

            Object o = Microsoft.Win32.Registry.GetValue(keyName, cKeyName, null);
            if (o == null)
            {
                keyName = @"HKEY_LOCAL_MACHINE\Software\ComputerAssociates\CA-Visual Objects Applications";
                if ((!string.IsNullOrEmpty(cSubKey)))
                {
                    keyName = keyName + @"\" + cSubKey;
                }
                try
                {
                    o = Microsoft.Win32.Registry.GetValue(keyName, cKeyName, null);
                }
                catch { }
                if (o == null) o = "" ;
            }
            res = System.Convert.ToString(o);
            return res;
        }

        public static Boolean SetRTRegInt(String cSubKey, String cKeyName, UInt32 nKeyVal)
        {
            Boolean res;
            String keyName = "";
            // Writes to the machine hive only when the value already exists there, then tries the
            // user hive on every call. The result tells whether the user value exists afterwards,
            // not whether the machine write worked.
            keyName = @"HKEY_LOCAL_MACHINE\Software\ComputerAssociates\CA-Visual Objects Applications";


            if ((!string.IsNullOrEmpty(cSubKey)))
            {
                keyName = keyName + @"\" + cSubKey;
            }
            // Let the exceptions go. In case of insufficient permissions on the local machine
            // we will write to the user registry only
            try {
                if (Microsoft.Win32.Registry.GetValue(keyName, cKeyName, null) != null) {
                    // The unchecked cast stores 4294967295 as the DWORD bits of -1, which
                    // QueryRTRegInt turns back into 4294967295.
                    Microsoft.Win32.Registry.SetValue(keyName, cKeyName, unchecked((int)nKeyVal), Microsoft.Win32.RegistryValueKind.DWord);
                }
            } catch {}

            keyName = @"HKEY_CURRENT_USER\Software\ComputerAssociates\CA-Visual Objects Applications";
            if ((!string.IsNullOrEmpty(cSubKey)))
            {
                keyName = keyName + @"\" + cSubKey;
            }
            // Let the exceptions go. In case of insufficient permissions on the local machine
            // we will write to the user registry only
            try {
                Microsoft.Win32.Registry.SetValue(keyName, cKeyName, unchecked((int)nKeyVal), Microsoft.Win32.RegistryValueKind.DWord);
            } catch {}
            
            // This read is outside any try, so an exception here propagates to the caller.
            res = (Microsoft.Win32.Registry.GetValue(keyName, cKeyName, null) != null);
            return res;
        }

        public static Boolean SetRTRegString(String cSubKey, String cKeyName, String cKeyVal)
        {

            // Same two-hive write order as SetRTRegInt, storing cKeyVal as a string value.
            Boolean res;
            String keyName = "";
            keyName = @"HKEY_LOCAL_MACHINE\Software\ComputerAssociates\CA-Visual Objects Applications";
            if ((!string.IsNullOrEmpty(cSubKey)))
            {
                keyName = keyName + @"\" + cSubKey;
            }
            // Let the exceptions go. In case of insufficient permissions on the local machine
            // we will write to the user registry only
            try {
                if (Microsoft.Win32.Registry.GetValue(keyName, cKeyName, null) != null) {
                    Microsoft.Win32.Registry.SetValue(keyName, cKeyName, cKeyVal);
                }
            } catch {}
            
            keyName = @"HKEY_CURRENT_USER\Software\ComputerAssociates\CA-Visual Objects Applications";
            if ((!string.IsNullOrEmpty(cSubKey)))
            {
                keyName = keyName + @"\" + cSubKey;
            }
            // Let the exceptions go. In case of insufficient permissions on the local machine
            // we will write to the user registry only
            try {
                Microsoft.Win32.Registry.SetValue(keyName, cKeyName, cKeyVal);
            } catch {}
            
            res = (Microsoft.Win32.Registry.GetValue(keyName, cKeyName, null) != null);
            return res;
        }

		public static Boolean SetEnv(String cVar, String cValue, Boolean lAppend)
		{
			Boolean res;
			string s ="" ;

			// Appending joins with a semicolon only when the variable already has text. "a" plus
			// "b" gives "a;b"; an unset variable gives just "b".
			if  ( lAppend){
				s = @GetEnv( cVar );
				if 
							((!string.IsNullOrEmpty(s)))
					 {
					s += ";";
				}

			} else {
				s = "";
			}
			s += cValue;
            // Changes only this process's environment block.
            System.Environment.SetEnvironmentVariable(cVar, s);
			// Success is judged by reading the value back. Setting an empty value removes the
			// variable, so GetEnv gives null and the result is false.
			res = GetEnv(cVar) == s;
			return res;
		}

		public static IntPtr _getPrevInst()
		{
			// Returns IntPtr.Zero on every call.
			IntPtr handle = IntPtr.Zero;
			return handle;
		}


		// internal method to get method name
        public static string ProcName()
        {
			string res;
			// Passes 1 so this overload's own frame is skipped and the name returned is the
			// caller's.
			res = ProcName(1);
			return res;
        }

		public static string ProcName( uint activation  )
		{
			string res ;
			// Each wrapper adds one for its own frame, so activation 0 names the direct caller
			// whichever overload is used.
			res = ProcName((int) activation+1) ;
			return res ;
		}

		public static String ProcName( __Usual activation )
		{
			String res;

			res = ProcName( (int) activation + 1 );
			return res;
		}

		public static string ProcName( int activation )
		{
			string res;
			System.Reflection.MethodBase currentMethod;

			string name = "";
			// Frame 0 of this trace is this method, and frame activation+1 is the target. For
			// example, ProcName() calls here with 1: frame 1 is ProcName() and frame 2 is its
			// caller. Past the stack depth the result is "".
			System.Diagnostics.StackTrace stc = new System.Diagnostics.StackTrace() ;
			if (activation + 1 < stc.FrameCount) {
				currentMethod = stc.GetFrame(activation+1).GetMethod();
				System.Type mDeclaringType = currentMethod.DeclaringType;
				// Methods of compiler global-scope types, or with no declaring type, are shown by
				// name alone. All others show as TYPE:METHOD. Both forms are upper-cased.
				if (mDeclaringType == null || mDeclaringType.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGlobalScopeAttribute), false)) {
					name =currentMethod.Name.ToUpperInvariant();
				} else {
					name = (currentMethod.DeclaringType ).Name + ":" + currentMethod.Name ;
					name = name.ToUpperInvariant();
				}
			}
			res = name;
			return res;
		}

	    public static uint ProcLine()
        {
            UInt32 res;

   			// Same frame-offset scheme as ProcName: passing 1 skips this overload's own frame.
   			res = ProcLine(1);
            return res;
        }

		public static UInt32 ProcLine( UInt32 activation )
		{
			UInt32 res ;
			res = ProcLine((int) activation +1) ;
			return res ;
		}

		public static UInt32 ProcLine( __Usual activation )
		{
			UInt32 res;

			res = ProcLine( (int) activation + 1 );
			return res;
		}

		public static UInt32 ProcLine( Int32 activation )
		{
			UInt32 res;
			// The true argument captures file and line data. Without debug symbols
			// GetFileLineNumber gives 0, the same value as an out-of-range activation.
			System.Diagnostics.StackTrace stc = new System.Diagnostics.StackTrace( true );

		    res = 0;
		    if (activation+1 < stc.FrameCount) {
				res = (UInt32) stc.GetFrame(activation+1 ).GetFileLineNumber() ;
			}
			return res;
		}

		public static String ProcFile()
		{
			String res;

			// Follows the same offset pattern, adding one frame for each wrapper.
			res = ProcFile( 1 );
			return res;
		}

		public static String ProcFile( UInt32 activation )
		{
			String res;

			res = ProcFile( (int) activation+1  );
			return res;
		}

    }
}
