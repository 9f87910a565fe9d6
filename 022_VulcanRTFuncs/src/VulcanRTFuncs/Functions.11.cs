/*
 * Runtime helper functions for binary string conversion, type names, locale ids and work-area
 * (table) access, all in one partial static class. The binary helpers treat a string as a byte
 * buffer with one byte per char. The database helpers resolve the current work area through
 * CurrentWorkareaOrError or an alias lookup. Several of them lock the area object with Monitor for
 * the length of the driver call, and they report driver failures through DoError. Field accessors
 * that target another area switch State.CurrentWorkarea and restore it in a finally block. DBApp
 * and DBAppDelim run inside a begin-sequence with a temporary error block, and on error they close
 * the extra area they opened and reselect the original one.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using Vulcan;
using Vulcan.Internal;
using Vulcan.Runtime;
using Vulcan.RDD;

namespace VulcanRTFuncs
{
	public sealed partial class Functions
	{
		/// <summary>
		/// Takes the first four chars, keeps only the low 8 bits of each, and reinterprets those
		/// bytes as a float in the platform's byte order with BitConverter. Chars past the fourth
		/// are ignored, and a string shorter than four chars yields 0.
		/// </summary>
		public static float Bin2Real4(string c)
		{
			float returnValue;
			float temp = 0f;
			{
				if (!(c.Length < 4))
				{
					byte[] buffer = new byte[4];
					buffer[0] = (byte) (c[0] & 0xFF);
					buffer[1] = (byte) (c[1] & 0xFF);
					buffer[2] = (byte) (c[2] & 0xFF);
					buffer[3] = (byte) (c[3] & 0xFF);
					temp = BitConverter.ToSingle(buffer, 0);
				}
			}
			returnValue = temp;
			return returnValue;
		}

		/// <summary>
		/// Works the same way as Bin2Real4 but with eight chars and a double. Any string shorter
		/// than eight chars returns 0.0 rather than a partial value.
		/// </summary>
		public static double Bin2Real8(string c)
		{
			double returnValue;
			double temp = 0.0;
			{
				if (!(c.Length < 8))
				{
					byte[] buffer = new byte[8];
					buffer[0] = (byte) (c[0] & 0xFF);
					buffer[1] = (byte) (c[1] & 0xFF);
					buffer[2] = (byte) (c[2] & 0xFF);
					buffer[3] = (byte) (c[3] & 0xFF);
					buffer[4] = (byte) (c[4] & 0xFF);
					buffer[5] = (byte) (c[5] & 0xFF);
					buffer[6] = (byte) (c[6] & 0xFF);
					buffer[7] = (byte) (c[7] & 0xFF);
					temp = BitConverter.ToDouble(buffer, 0);
				}
			}
			returnValue = temp;
			return returnValue;
		}

		/// <summary>
		/// Returns false, with the command error already recorded, when no area is current.
		/// Otherwise the area object itself is the Monitor lock, so concurrent calls on the same
		/// area are serialized while Lock runs.
		/// </summary>
		public static bool VODBFLock()
		{
			bool returnValue;
			bool result = false;
			{
				RDDBase area = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBFLOCK");
				if (!(area == null))
				{
					RDDBase lockObject;
					Monitor.Enter(lockObject = area);
					try
					{
						// fResult starts false, so the returned value stays false unless Lock
						// changes it.
						DBLOCKINFO info = new DBLOCKINFO();
						info.fResult = false;
						info.uiMethod = DBLOCKINFO.LockMethod.DBLM_FILE;
						area.Lock(ref info);
						result = info.fResult;
					}
					finally
					{
						// Runs in finally, so the monitor is released even when Lock throws.
						Monitor.Exit(lockObject);
						lockObject = null;
					}
				}
			}
			returnValue = result;
			return returnValue;
		}

		/// <summary>
		/// The ushort cast keeps only the low 16 bits of Bin2I's result, so a signed -1 comes back
		/// as 65535.
		/// </summary>
		public static ushort Bin2W(string c)
		{
			ushort returnValue;
			ushort value = (ushort) Bin2I(c);
			returnValue = value;
			return returnValue;
		}

		/// <summary>
		/// Goes through uint and then an int cast that keeps the bits, so a date value above
		/// int.MaxValue is encoded as the matching negative int by L2Bin.
		/// </summary>
		public static string Date2Bin(__VODate d)
		{
			string returnValue;
			string value = L2Bin((int) (uint) d);
			returnValue = value;
			return returnValue;
		}

		/// <summary>
		/// The int cast keeps the bit pattern, so for example 4294967295 reaches L2Bin as -1 and is
		/// encoded with the same four bytes.
		/// </summary>
		public static string DW2Bin(uint n)
		{
			string returnValue;
			string value = L2Bin((int) n);
			returnValue = value;
			return returnValue;
		}

		/// <summary>
		/// Widens each byte to a char with the same code (0–255) and applies no text encoding. The
		/// caller must supply at least len readable bytes at p, and a len of 0 or less returns an
		/// empty string.
		/// </summary>
		internal static unsafe string BytePointerToString(byte* p, int len)
		{
			string returnValue;
			StringBuilder sb = new StringBuilder(len);
			// The loop counts from 1 to len and reads p[i - 1], so exactly bytes 0 through len - 1
			// are copied.
			for (int i = 1; i <= len; i++)
			{
				sb.Append((char) p[i - 1]);
			}
			returnValue = sb.ToString();
			return returnValue;
		}

		/// <summary>
		/// Produces a one-char string whose code is 1 for true and 0 for false.
		/// </summary>
		public static string Logic2Bin(bool l)
		{
			string returnValue;
			string value = !l ? "\0" : "\x0001";
			returnValue = value;
			return returnValue;
		}

		/// <summary>
		/// Relies on the explicit uint conversion that __Usual defines.
		/// </summary>
		public static uint ToWord(__Usual u)
		{
			uint returnValue;
			uint value = (uint) u;
			returnValue = value;
			return returnValue;
		}

		/// <summary>
		/// Maps the type codes 0 through 22 to names. Code 20 and any value above 22 both yield
		/// "UNKNOWN", and code 21 yields "@". For example, 15 gives "REAL4".
		/// </summary>
		public static string TypeString(uint nType)
		{
			string returnValue;
			string result = "";
			if (nType == 0)
			{
				result = "NIL";
			}
			else if (nType == 1)
			{
				result = "LONGINT";
			}
			else if (nType == 2)
			{
				result = "DATE";
			}
			else if (nType == 3)
			{
				result = "NUMERIC";
			}
			else if (nType == 4)
			{
				result = "FIXED";
			}
			else if (nType == 5)
			{
				result = "ARRAY";
			}
			else if (nType == 6)
			{
				result = "OBJECT";
			}
			else if (nType == 7)
			{
				result = "STRING";
			}
			else if (nType == 8)
			{
				result = "LOGIC";
			}
			else if (nType == 9)
			{
				result = "CODEBLOCK";
			}
			else if (nType == 10)
			{
				result = "SYMBOL";
			}
			else if (nType == 11)
			{
				result = "BYTE";
			}
			else if (nType == 12)
			{
				result = "SHORTINT";
			}
			else if (nType == 13)
			{
				result = "WORD";
			}
			else if (nType == 14)
			{
				result = "DWORD";
			}
			else if (nType == 15)
			{
				result = "REAL4";
			}
			else if (nType == 16)
			{
				result = "REAL8";
			}
			else if (nType == 17)
			{
				result = "PSZ";
			}
			else if (nType == 18)
			{
				result = "PTR";
			}
			else if (nType == 19)
			{
				result = "USUAL";
			}
			else if (nType == 20)
			{
				result = "UNKNOWN";
			}
			else if (nType == 21)
			{
				result = "@";
			}
			else if (nType == 22)
			{
				result = "CLASSOBJECT";
			}
			else
			{
				result = "UNKNOWN";
			}
			returnValue = result;
			return returnValue;
		}

		/// <summary>
		/// Shifts s left by 10 and ORs in p, then the ushort cast drops everything above bit 15.
		/// Only the low 6 bits of s survive, and a p above 1023 overlaps the s bits. Example: p =
		/// 0x09, s = 0x01 gives 0x0409.
		/// </summary>
		public static ushort MAKELANGID(ushort p, ushort s)
		{
			ushort returnValue;
			ushort value = (ushort) ((((uint) s) << 10) | ((uint) p));
			returnValue = value;
			return returnValue;
		}

		/// <summary>
		/// Puts srtid in the high 16 bits and lgid in the low 16 bits. Example: lgid 0x0409 with
		/// srtid 0 gives 0x00000409.
		/// </summary>
		public static uint MAKELCID(ushort lgid, ushort srtid)
		{
			uint returnValue;
			uint value = ((uint) srtid << 16) | lgid;
			returnValue = value;
			return returnValue;
		}

		/// <summary>
		/// Ignores dwBytes and always returns 0. Because the Obsolete flag is false, callers get a
		/// compiler warning rather than an error.
		/// </summary>
		[Obsolete("'SetKidStackSpace()' is not supported and has no effect", false)]
		public static uint SetKidStackSpace(uint dwBytes)
		{
			uint returnValue;
			uint num = 0;
			returnValue = num;
			return returnValue;
		}

		/// <summary>
		/// This function registers a class with a certain RDD name
		/// </summary>
		public static bool VODBRegisterRDD(string cRddName, Type oType)
		{
			bool returnValue;
			bool result;
			// A name that is already registered is never replaced, so the call returns false. A
			// type that does not derive from RDDBase, including a null type
			// (IsAssignableFrom(null) is false), also returns false. Only a new name paired with
			// an RDDBase type is added.
			RegisteredRDD r = RegisteredRDD.Find(cRddName);
			if (r != null)
			{
				result = false;
			}
			else if (typeof(RDDBase).IsAssignableFrom(oType))
			{
				r = new RegisteredRDD(cRddName, oType);
				RegisteredRDD.Add(r);
				result = true;
			}
			else
			{
				result = false;
			}
			returnValue = result;
			return returnValue;
		}

		/// <summary>
		/// Returns the current area, or null after recording a command error tagged with sFuncName.
		/// Every caller must test for null before using the result.
		/// </summary>
		internal static RDDBase CurrentWorkareaOrError(string sFuncName)
		{
			RDDBase returnValue;
			RDDBase area = RDDBase.CurrentWorkarea;
			if (area == null)
			{
				SetDbCmdError(sFuncName);
			}
			returnValue = area;
			return returnValue;
		}

		/// <summary>
		/// This function does absolutely nothing. It has been created to provide binary compatibility
		/// with the VO function of the same name.
		/// </summary>
		[Obsolete("'DynLock()' is not supported and has no effect")]
		public static void DynLock()
		{
		}

		/// <summary>
		/// Returns the current area number only when an area object exists for it. Otherwise it
		/// records the error and returns 0, which callers treat as "no area".
		/// </summary>
		internal static uint CurrentWorkareaNumberOrError(string sFuncName)
		{
			uint returnValue;
			uint result = Vulcan.Runtime.State.CurrentWorkarea;
			if (RDDBase.GetArea(result) == null)
			{
				SetDbCmdError(sFuncName);
				result = 0;
			}
			returnValue = result;
			return returnValue;
		}

		/// <summary>
		/// An alias counts as unused when ResolveAliasWorkarea maps it to 0.
		/// </summary>
		internal static bool IsAliasUnused(string cAlias)
		{
			bool returnValue;
			bool value = ResolveAliasWorkarea(cAlias) == 0;
			returnValue = value;
			return returnValue;
		}

		/// <summary>
		/// Returns null without raising an error when the alias does not resolve, so callers decide
		/// how to report it.
		/// </summary>
		internal static RDDBase GetAreaByAlias(string cAlias)
		{
			RDDBase returnValue;
			uint pos = ResolveAliasWorkarea(cAlias);
			RDDBase empty = null;
			if (!(pos == 0))
			{
				empty = RDDBase.GetArea(pos);
			}
			returnValue = empty;
			return returnValue;
		}

		/// <summary>
		/// Any position above RDDBase.MaxWorkareas is folded to 0, which makes 0 the single "not
		/// found" value for the alias helpers in this class.
		/// </summary>
		internal static uint ResolveAliasWorkarea(string cAlias)
		{
			uint returnValue;
			uint pos = RDDBase.FindAlias(cAlias);
			if (pos > RDDBase.MaxWorkareas)
			{
				pos = 0;
			}
			returnValue = pos;
			return returnValue;
		}

		/// <summary>
		/// Select turns the alias into an area number. A result of 0 raises database error 1010
		/// carrying the alias, and nothing is pushed. Each successful push must be paired with one
		/// __popWorkarea call.
		/// </summary>
		[DebuggerStepThrough()]
		public static void __pushWorkarea(__Usual alias)
		{
			uint area = Select(alias);
			if (area != 0)
			{
				State.PushCurrentWorkarea(area);
			}
			else
			{
				throw Vulcan.Error.VODBError(1U, 1010U, new __Array(new __Usual[] { alias }));
			}
		}

		/// <summary>
		/// Restores the area that was current before the most recent __pushWorkarea.
		/// </summary>
		[DebuggerStepThrough()]
		public static void __popWorkarea()
		{
			State.PopCurrentWorkarea();
		}

		/// <summary>
		/// Resolves the name in the current area. An unknown field raises database error 1009
		/// carrying the name, and a known field is read into a fresh __Usual through VODBFieldGet.
		/// </summary>
		[DebuggerStepThrough()]
		public static __Usual __FieldGet(string fieldName)
		{
			__Usual returnValue;
			uint fieldpos = FieldPos(fieldName);
			if (fieldpos == 0)
			{
				throw Vulcan.Error.VODBError(1U, 1009U, new __Array(new __Usual[] { (__Usual) fieldName }));
			}
			__Usual value = default(__Usual);
			VODBFieldGet(fieldpos, ref value);
			returnValue = value;
			return returnValue;
		}

		/// <summary>
		/// The attribute names the positional slots. Missing trailing arguments become default
		/// __Usual values, and the eighth slot is not read here.
		/// </summary>
		[ClipperCallingConvention(new string[] { "cName", "aStru", "cDriver", "lNew", "cAlias", "cDelim", "lJustOpen", "aHidden" })]
		public static bool DBCreate(params __Usual[] a)
		{
			bool returnValue;
			__Usual cName = (a != null && a.Length > 0 ? a[0] : default(__Usual));
			__Usual oStructure = (a != null && a.Length > 1 ? a[1] : default(__Usual));
			__Usual cDriver = (a != null && a.Length > 2 ? a[2] : default(__Usual));
			__Usual lNew = (a != null && a.Length > 3 ? a[3] : default(__Usual));
			__Usual cAlias = (a != null && a.Length > 4 ? a[4] : default(__Usual));
			__Usual cDelim = (a != null && a.Length > 5 ? a[5] : default(__Usual));
			__Usual lJustOpen = (a != null && a.Length > 6 ? a[6] : default(__Usual));
			bool result;
			// A NIL structure is replaced by an empty array. Any other non-array makes the
			// function return false without calling DoError.
			if (__Usual.__InexactEquals(oStructure, __Usual._NIL))
			{
				oStructure = new __Array(new __Usual[0]);
			}
			if (!IsArray(oStructure))
			{
				result = false;
			}
			else
			{
				// newarea stays true only when the caller supplied lNew. If lNew is omitted it
				// becomes true while newarea becomes false, so VODBCreate can tell the two cases
				// apart.
				bool newarea = true;
				if (__Usual.__InexactEquals(lNew, __Usual._NIL))
				{
					lNew = true;
					newarea = false;
				}
				if (lJustOpen == __Usual._NIL)
				{
					lJustOpen = false;
				}
				if (IsNil(cAlias))
				{
					cAlias = "";
				}
				if (IsNil(cDelim))
				{
					cDelim = "";
				}
				// An omitted driver falls back to the current RDDSetDefault value.
				if (IsNil(cDriver))
				{
					cDriver = RDDSetDefault();
				}

				bool res;
				// The driver may be given as a name string or as a System.Type. Any other value
				// raises a data type error for argument 3.
				if (IsString(cDriver))
				{
					res = VODBCreate((string)cName, (__Array)oStructure, (string)cDriver, (bool)lNew, (string)cAlias, (string)cDelim, newarea, (bool)lJustOpen);
				}
				else if (__Usual.ToObject(cDriver) is Type)
				{
					res = VODBCreate((string)cName, (__Array)oStructure, (System.Type)__Usual.ToObject(cDriver), (bool)lNew, (string)cAlias, (string)cDelim, newarea, (bool)lJustOpen);
				}
				else
				{
					throw Vulcan.Error.DataTypeError("VULCANRTFUNCS.FUNCTIONS:DBCREATE", "cDriver", 3U, new __Array(new __Usual[] { cDriver }));
				}
				// On failure, the value returned by DoError becomes the function's result.
				if (!res)
				{
					res = (bool)DoError("DBCREATE");
				}
				result = res;
			}
			returnValue = result;
			return returnValue;
		}

		/// <summary>
		/// Reads by position in the current area and does not check that the position is valid
		/// first.
		/// </summary>
		[DebuggerStepThrough()]
		public static __Usual __FieldGetNum(uint fieldpos)
		{
			__Usual returnValue;
			__Usual value = default(__Usual);
			VODBFieldGet(fieldpos, ref value);
			returnValue = value;
			return returnValue;
		}

		/// <summary>
		/// The previous area number is saved before switching and restored in finally, so the
		/// caller's selection survives even if the read throws. The workarea number itself is not
		/// validated here.
		/// </summary>
		[DebuggerStepThrough()]
		public static __Usual __FieldGetWaNum(uint workarea, uint fieldpos)
		{
			__Usual returnValue;
			__Usual value = default(__Usual);
			uint firstarea = State.CurrentWorkarea;
			State.CurrentWorkarea = workarea;
			try
			{
				VODBFieldGet(fieldpos, ref value);
			}
			finally
			{
				State.CurrentWorkarea = firstarea;
			}
			returnValue = value;
			return returnValue;
		}

		/// <summary>
		/// An alias that Select cannot resolve raises error 1010 before any switch happens. An
		/// unknown field raises 1009 inside __FieldGet, and the finally block still restores the
		/// original area.
		/// </summary>
		[DebuggerStepThrough()]
		public static __Usual __FieldGetWa(string alias, string fieldName)
		{
			__Usual returnValue;
			uint workarea = Select(alias);
			uint firstarea = State.CurrentWorkarea;
			__Usual value;
			if (workarea != 0)
			{
				State.CurrentWorkarea = workarea;
				try
				{
					value = __FieldGet(fieldName);
				}
				finally
				{
					State.CurrentWorkarea = firstarea;
				}
			}
			else
			{
				throw Vulcan.Error.VODBError(1U, 1010U, new __Array(new __Usual[] { (__Usual) alias }));
			}
			returnValue = value;
			return returnValue;
		}

		/// <summary>
		/// Always returns the value it was given. A failed put calls DoError, whose result is
		/// discarded, so a caller cannot detect the failure from the return value.
		/// </summary>
		[DebuggerStepThrough()]
		public static __Usual __FieldSet(string fieldName, __Usual value)
		{
			__Usual returnValue;
			uint fieldpos = FieldPos(fieldName);
			if (fieldpos == 0)
			{
				throw Vulcan.Error.VODBError(1U, 1009U, new __Array(new __Usual[] { (__Usual) fieldName }));
			}
			if (!VODBFieldPut(fieldpos, value))
			{
				DoError("__FIELDSET");
			}
			returnValue = value;
			return returnValue;
		}

		/// <summary>
		/// Same as __FieldSet but addressed by field position, with no check for position 0.
		/// </summary>
		[DebuggerStepThrough()]
		public static __Usual __FieldSetNum(uint fieldpos, __Usual value)
		{
			__Usual returnValue;
			if (!VODBFieldPut(fieldpos, value))
			{
				DoError("__FIELDSET");
			}
			__Usual result = value;
			returnValue = result;
			return returnValue;
		}

		/// <summary>
		/// Switches to the given area number only for the put and restores the original area in
		/// finally. DoError also runs while the target area is still current.
		/// </summary>
		[DebuggerStepThrough()]
		public static __Usual __FieldSetWaNum(uint workarea, uint fieldpos, __Usual value)
		{
			__Usual returnValue;
			uint firstarea = State.CurrentWorkarea;
			State.CurrentWorkarea = workarea;
			try
			{
				if (!VODBFieldPut(fieldpos, value))
				{
					DoError("__FIELDSET");
				}
			}
			finally
			{
				State.CurrentWorkarea = firstarea;
			}
			returnValue = value;
			return returnValue;
		}

		/// <summary>
		/// Resolves the alias first, and 0 raises error 1010. The original area is restored in
		/// finally even when __FieldSet throws error 1009 or a put error.
		/// </summary>
		[DebuggerStepThrough()]
		public static __Usual __FieldSetWa(string alias, string fieldName, __Usual value)
		{
			__Usual returnValue;
			uint workarea = Select(alias);
			uint firstarea = State.CurrentWorkarea;
			if (workarea != 0)
			{
				State.CurrentWorkarea = workarea;
				try
				{
					__FieldSet(fieldName, value);
				}
				finally
				{
					State.CurrentWorkarea = firstarea;
				}
			}
			else
			{
				throw Vulcan.Error.VODBError(1U, 1010U, new __Array(new __Usual[] { (__Usual) alias }));
			}
			returnValue = value;
			return returnValue;
		}

		/// <summary>
		/// Under the area's Monitor lock, asks RecInfo for DBRI_UPDATED on record 0 with false as
		/// the in/out value. RecInfo's boolean result is returned, and false is returned when no
		/// area is current.
		/// </summary>
		public static bool VODBBuffRefresh()
		{
			bool returnValue;
			bool result = false;
			{
				RDDBase area = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBBUFFREFRESH");
				if (!(area == null))
				{
					RDDBase lockObject;
					Monitor.Enter(lockObject = area);
					try
					{
						object oNew = false;
						result = area.RecInfo(0, Vulcan.RDD.DBRecordInfo.DBRI_UPDATED, ref oNew);
					}
					finally
					{
						Monitor.Exit(lockObject);
						lockObject = null;
					}
				}
			}
			returnValue = result;
			return returnValue;
		}

		/// <summary>
		/// With no argument, returns the current area's alias. Otherwise the value is converted to
		/// uint and treated as an area number for VODBAlias.
		/// </summary>
		[ClipperCallingConvention(new string[] { "nSelect" })]
		public static string Alias(params __Usual[] p)
		{
			__Usual nSelect = ((p != null && p.Length > 0) ? p[0] : default(__Usual));
			string returnValue;
			if (IsNil(nSelect))
			{
				returnValue = Alias0();
			}
			else
			{
				returnValue = VODBAlias((uint) nSelect);
			}
			return returnValue;
		}

		/// <summary>
		/// A null alias, for example for an unused area, is turned into an empty string.
		/// </summary>
		public static string Alias0()
		{
			string returnValue;
			string value = RDDBase.GetAlias(State.CurrentWorkarea) ?? "";
			returnValue = value;
			return returnValue;
		}

		/// <summary>
		/// The three arguments are boxed into an object array and passed to DBInfo with ordinal 217
		/// as one value. A false result triggers DoError, but false is still returned.
		/// </summary>
		[ClipperCallingConvention(new string[] { "nPointer", "cTargetFile", "nMode" })]
		public static bool BLOBDirectExport(params __Usual[] p)
		{
			bool returnValue;
			__Usual nPointer = ((p != null && p.Length > 0) ? p[0] : default(__Usual));
			__Usual cTargetFile = ((p != null && p.Length > 1) ? p[1] : default(__Usual));
			__Usual nMode = ((p != null && p.Length > 2) ? p[2] : default(__Usual));
			object[] args = new object[] { __Usual.ToObject(nPointer), __Usual.ToObject(cTargetFile), __Usual.ToObject(nMode) };
			bool result = (bool) DBInfo(217, (__Usual) (object) args);
			if (!result)
			{
				DoError("BLOBDIRECTEXPORT");
			}
			returnValue = result;
			return returnValue;
		}

		/// <summary>
		/// Uses the same packing as BLOBDirectExport with DBInfo ordinal 215. Whatever DBInfo
		/// returns is passed back unchanged, with no error check.
		/// </summary>
		[ClipperCallingConvention(new string[] { "nPointer", "nStart", "nCount" })]
		public static __Usual BLOBDirectGet(params __Usual[] p)
		{
			__Usual returnValue;
			__Usual nPointer = ((p != null && p.Length > 0) ? p[0] : default(__Usual));
			__Usual nStart = ((p != null && p.Length > 1) ? p[1] : default(__Usual));
			__Usual nCount = ((p != null && p.Length > 2) ? p[2] : default(__Usual));
			object[] args = new object[] { __Usual.ToObject(nPointer), __Usual.ToObject(nStart), __Usual.ToObject(nCount) };
			__Usual retVal = DBInfo(215, (__Usual) (object) args);
			returnValue = retVal;
			return returnValue;
		}

		/// <summary>
		/// Packs two arguments for DBInfo ordinal 218 and returns its result unchanged, with no
		/// error check.
		/// </summary>
		[ClipperCallingConvention(new string[] { "nOldPointer", "cSourceFile" })]
		public static __Usual BLOBDirectImport(params __Usual[] p)
		{
			__Usual returnValue;
			__Usual nOldPointer = ((p != null && p.Length > 0) ? p[0] : default(__Usual));
			__Usual cSourceFile = ((p != null && p.Length > 1) ? p[1] : default(__Usual));
			object[] args = new object[] { __Usual.ToObject(nOldPointer), __Usual.ToObject(cSourceFile) };
			__Usual retVal = DBInfo(218, (__Usual) (object) args);
			returnValue = retVal;
			return returnValue;
		}

		/// <summary>
		/// Packs two arguments for DBInfo ordinal 214 and returns its result unchanged, with no
		/// error check.
		/// </summary>
		[ClipperCallingConvention(new string[] { "nOldPointer", "uBLOB" })]
		public static __Usual BLOBDirectPut(params __Usual[] p)
		{
			__Usual returnValue;
			__Usual nOldPointer = ((p != null && p.Length > 0) ? p[0] : default(__Usual));
			__Usual uBLOB = ((p != null && p.Length > 1) ? p[1] : default(__Usual));
			object[] args = new object[] { __Usual.ToObject(nOldPointer), __Usual.ToObject(uBLOB) };
			__Usual retVal = DBInfo(214, (__Usual) (object) args);
			returnValue = retVal;
			return returnValue;
		}

		/// <summary>
		/// The mode is sent through DBInfo ordinal 219 before VODBFileGet runs, so the export uses
		/// it. On failure DoError is called and false is still returned.
		/// </summary>
		[ClipperCallingConvention(new string[] { "nFieldPos", "cFileName", "nMode" })]
		public static bool BLOBExport(params __Usual[] p)
		{
			bool returnValue;
			__Usual nFieldPos = ((p != null && p.Length > 0) ? p[0] : default(__Usual));
			__Usual cFileName = ((p != null && p.Length > 1) ? p[1] : default(__Usual));
			__Usual nMode = ((p != null && p.Length > 2) ? p[2] : default(__Usual));
			DBInfo(219, nMode);
			bool result = VODBFileGet((uint) nFieldPos, (string) cFileName);
			if (!result)
			{
				DoError("BLOBEXPORT");
			}
			returnValue = result;
			return returnValue;
		}

		/// <summary>
		/// A thin wrapper that passes DBInfo ordinal 211 with no argument and returns its result.
		/// </summary>
		public static __Usual BLOBRootGet()
		{
			__Usual returnValue;
			__Usual retVal = DBInfo(211);
			returnValue = retVal;
			return returnValue;
		}

		/// <summary>
		/// A thin wrapper over DBInfo ordinal 212.
		/// </summary>
		public static __Usual BLOBRootLock()
		{
			__Usual returnValue;
			__Usual retVal = DBInfo(212);
			returnValue = retVal;
			return returnValue;
		}

		/// <summary>
		/// Passes the one argument to DBInfo ordinal 210, and NIL is passed when it is omitted.
		/// </summary>
		[ClipperCallingConvention(new string[] { "xblob" })]
		public static __Usual BLOBRootPut(params __Usual[] p)
		{
			__Usual returnValue;
			__Usual xblob = ((p != null && p.Length > 0) ? p[0] : default(__Usual));
			__Usual retVal = DBInfo( 210, xblob );
			returnValue = retVal;
			return returnValue;
		}

		/// <summary>
		/// A thin wrapper over DBInfo ordinal 209.
		/// </summary>
		public static __Usual BLOBRootUnlock()
		{
			__Usual returnValue;
			__Usual retVal = DBInfo(209);
			returnValue = retVal;
			return returnValue;
		}

		public static bool BOF()
		{
			bool returnValue;
			bool value = VODBBof();
			returnValue = value;
			return returnValue;
		}

		[ClipperCallingConvention(new string[] { "cFile", "acFields", "cbForCondition", "cbWhileCondition", "nNext", "nRecord", "lRest", "cDriver", "acRDDs" })]
		public static bool DBApp(params __Usual[] p)
		{
			bool returnValue;
			__Usual cFile      = ((p != null && p.Length > 0) ? p[0] : default(__Usual));
			__Usual acFields   = ((p != null && p.Length > 1) ? p[1] : default(__Usual));
			__Usual cbFor      = ((p != null && p.Length > 2) ? p[2] : default(__Usual));
			__Usual cbWhile    = ((p != null && p.Length > 3) ? p[3] : default(__Usual));
			__Usual nNext      = ((p != null && p.Length > 4) ? p[4] : default(__Usual));
			__Usual nRecord    = ((p != null && p.Length > 5) ? p[5] : default(__Usual));
			__Usual lRest      = ((p != null && p.Length > 6) ? p[6] : default(__Usual));
			__Usual cDriver    = ((p != null && p.Length > 7) ? p[7] : default(__Usual));
			__Usual uRDD       = ((p != null && p.Length > 8) ? p[8] : default(__Usual));
			uint oldArea = 0;
			uint i;
			uint fieldCount;
			__Array newStructure;
			__Array sourceStructure;
			uint newArea = 0;
			bool result = false;
			__Usual errors;
			// The caller's ANSI setting is saved here and restored after either the normal path or
			// the error path.
			bool lAnsi = SetAnsi();

			// Installs a break error block for this operation and keeps the caller's block in
			// errors, so it can be reinstalled and also used to report a caught error.
			errors = (__Usual)__ErrorBlockNoWarning( (Codeblock)(new Codeblocks.BreakBlock1()) );
			try
			{
				CompilerServices.EnterBeginSequence();
				try
				{
					oldArea = VODBGetSelect();
					// Requires an open current area, and throws the command error otherwise.
					// Values that are not exceptions are wrapped in VulcanWrappedException so they
					// can be thrown and later unwrapped in the catch block.
					if ( ! Used() )
					{
						object breakValue = __Usual.ToObject( BuildDbCommandError() );
						if ( !(breakValue is System.Exception) )
							breakValue = new VulcanWrappedException( breakValue );
						throw (System.Exception)breakValue;
					}
					// First narrows the current structure to acFields. An empty result raises
					// argument error (5, 2).
					newStructure = __DBFLEDIT( DBStruct(), (__Array)acFields, null );
					if ( Empty( (__Usual)newStructure ) )
					{
						object breakValue = __Usual.ToObject( BuildArgumentError( 5U, 2U ) );
						if ( !(breakValue is System.Exception) )
							breakValue = new VulcanWrappedException( breakValue );
						throw (System.Exception)breakValue;
					}
					// Opens cFile in a new area under a generated unique alias, and newArea
					// records that area for cleanup.
					DBUseArea( true, cDriver, cFile, __UniqueAlias( (string)cFile ), true, true, __Usual._NIL, __Usual._NIL, uRDD );
					newArea = VODBGetSelect();
					acFields = new __Array( new __Usual[0] );
					fieldCount = FCount();
					sourceStructure = DBStruct();
					// Rebuilds acFields from the opened file's field names, numbered 1 through
					// FCount.
					for ( i = 1U; i <= fieldCount; i += 1U )
					{
						AAdd( (__Array)acFields, (__Usual)FieldName( i ) );
					}
					// ANSI is switched on for the transfer only when it was off and DBInfo(25) on
					// the opened area reports true.
					if ( ( ! lAnsi ) && (bool)DBInfo( 25 ) )
						SetAnsi( true );
					// The second pass matches the narrowed structure against the opened file's
					// structure. DBTrans runs only if some fields remain, with oldArea as its
					// first argument while the opened area is current.
					newStructure = __DBFLEDIT( newStructure, (__Array)acFields, sourceStructure );
					if ( !Empty( (__Usual)newStructure ) )
						result = DBTrans( oldArea, newStructure, cbFor, cbWhile, nNext, nRecord, lRest );
					if ( newArea != 0 )
						DBCloseArea();
					VODBSetSelect( (int) oldArea );
				}
				finally
				{
					CompilerServices.ExitBeginSequence();
				}
			}
			catch (System.Exception ex)
			{
				// Normalizes the caught exception into a runtime error object. It unwraps non-CLS
				// exceptions, unwraps values thrown through VulcanWrappedException, and wraps
				// other raw exceptions.
				object error = ex is System.Runtime.CompilerServices.RuntimeWrappedException ? ((System.Runtime.CompilerServices.RuntimeWrappedException)ex).WrappedException : ex;
				if ( error is VulcanWrappedException )
					error = ((VulcanWrappedException)error).value;
				else if ( !(error is Vulcan.Error) && error is System.Exception )
					error = Vulcan.Error._WrapRawException( (System.Exception)error );
				__Usual oError = new __Usual( error );
				// The extra area is closed only if it was opened. The original selection is then
				// restored before the caller's error block is evaluated.
				if ( newArea != 0 )
				{
					VODBSetSelect( (int) newArea );
					DBCloseArea();
					VODBSetSelect( (int) oldArea );
				}
				((Vulcan.Error)__Usual.ToObject( oError )).FuncSym = new __Symbol( "DBAPP" );
				Eval( errors, oError );
			}
			__ErrorBlockNoWarning( (Codeblock)errors );
			SetAnsi( lAnsi );
			returnValue = result;
			return returnValue;
		}

		[ClipperCallingConvention(new string[] { "cFile", "cDelim", "acFields", "cbForCondition", "cbWhileCondition", "nNext", "nRecord", "lRest" })]
		public static bool DBAppDelim(params __Usual[] p)
		{
			bool returnValue;
			__Usual cFile      = ((p != null && p.Length > 0) ? p[0] : default(__Usual));
			__Usual cDelim     = ((p != null && p.Length > 1) ? p[1] : default(__Usual));
			__Usual acFields   = ((p != null && p.Length > 2) ? p[2] : default(__Usual));
			__Usual cbFor      = ((p != null && p.Length > 3) ? p[3] : default(__Usual));
			__Usual cbWhile    = ((p != null && p.Length > 4) ? p[4] : default(__Usual));
			__Usual nNext      = ((p != null && p.Length > 5) ? p[5] : default(__Usual));
			__Usual nRecord    = ((p != null && p.Length > 6) ? p[6] : default(__Usual));
			__Usual lRest      = ((p != null && p.Length > 7) ? p[7] : default(__Usual));
			uint oldArea = 0;
			uint dotPos;
			uint newArea = 0;
			__Array oNewStruct;
			bool result = false;
			__Usual errors;
			bool lAnsi = SetAnsi();

			// Saves the caller's error block and installs this function's own break block, just as
			// DBApp does.
			errors = (__Usual)__ErrorBlockNoWarning( (Codeblock)(new Codeblocks.BreakBlock2()) );
			try
			{
				CompilerServices.EnterBeginSequence();
				try
				{
					oldArea = VODBGetSelect();
					// The current structure is narrowed to acFields, and an empty result raises
					// argument error (5, 3).
					oNewStruct = __DBFLEDIT( DBStruct(), (__Array)acFields, null );
					if ( Empty( (__Usual)oNewStruct ) )
					{
						object breakValue = __Usual.ToObject( BuildArgumentError( 5U, 3U ) );
						if ( !(breakValue is System.Exception) )
							breakValue = new VulcanWrappedException( breakValue );
						throw (System.Exception)breakValue;
					}
					// An empty file name raises argument error (7, 1).
					if ( Empty( cFile ) )
					{
						object breakValue = __Usual.ToObject( BuildArgumentError( 7U, 1U ) );
						if ( !(breakValue is System.Exception) )
							breakValue = new VulcanWrappedException( breakValue );
						throw (System.Exception)breakValue;
					}
					// At returns 0 only when there is no dot anywhere in the name. For example,
					// "DATA" becomes "DATA.TXT", but a dot in a directory part also prevents the
					// extension from being added.
					dotPos = At(".", (string) cFile);
					if (dotPos == 0)
					{
						cFile = cFile + ".TXT";
					}
					// DBInfo(25) is read from the original area before the new file is created.
					bool ansiFile = (bool) DBInfo( 25 );
					// Creates the delimited file through the "DELIM" driver as a new, just-opened
					// area under a unique alias. DBTrans then runs from oldArea with the narrowed
					// structure.
					DBCreate( cFile, oNewStruct, "DELIM", true, __UniqueAlias( (string)cFile ), cDelim, true );
					newArea = VODBGetSelect();
					if ( ( ! lAnsi ) && ansiFile )
						SetAnsi( true );
					result = DBTrans( oldArea, oNewStruct, cbFor, cbWhile, nNext, nRecord, lRest );
					DBCloseArea();
					VODBSetSelect( (int) oldArea );
				}
				finally
				{
					CompilerServices.ExitBeginSequence();
				}
			}
			catch (System.Exception ex)
			{
				// Handles errors the same way DBApp does: it normalizes the error, closes the
				// extra area if one was opened, reselects the original area, tags the error and
				// evaluates the caller's block.
				object error = ex is System.Runtime.CompilerServices.RuntimeWrappedException ? ((System.Runtime.CompilerServices.RuntimeWrappedException)ex).WrappedException : ex;
				if ( error is VulcanWrappedException )
					error = ((VulcanWrappedException)error).value;
				else if ( !(error is Vulcan.Error) && error is System.Exception )
					error = Vulcan.Error._WrapRawException( (System.Exception)error );
				__Usual oError = new __Usual( error );
				if ( newArea != 0 )
				{
					VODBSetSelect( (int) newArea );
					DBCloseArea();
					VODBSetSelect( (int) oldArea );
				}
				((Vulcan.Error)__Usual.ToObject( oError )).FuncSym = new __Symbol( "DBAPPDELIM" );
				Eval( errors, oError );
			}
			__ErrorBlockNoWarning( (Codeblock)errors );
			SetAnsi( lAnsi );
			returnValue = result;
			return returnValue;
		}

		/// <summary>
		/// Releases locks by default.
		/// </summary>
		public static bool DBAppend()
		{
			bool returnValue;
			bool value = DBAppend(true);
			returnValue = value;
			return returnValue;
		}

		/// <summary>
		/// NetErr is set to the inverse of the result, so it becomes true exactly when the append
		/// fails.
		/// </summary>
		public static bool DBAppend(bool lReleaseLocks)
		{
			bool returnValue;
			bool result = VODBAppend(lReleaseLocks);
			NetErr(!result);
			returnValue = result;
			return returnValue;
		}

		/// <summary>
		/// xNewVal is passed by reference, and whatever VODBBlobInfo leaves in it is returned.
		/// DoError is called on failure, but the value is still returned.
		/// </summary>
		[ClipperCallingConvention(new string[] { "nOrdinal", "nPos", "xNewVal" })]
		public static __Usual DBBlobInfo(params __Usual[] p)
		{
			__Usual returnValue;
			__Usual nOrdinal = ((p != null && p.Length > 0) ? p[0] : default(__Usual));
			__Usual nPos = ((p != null && p.Length > 1) ? p[1] : default(__Usual));
			__Usual xNewVal = ((p != null && p.Length > 2) ? p[2] : default(__Usual));
			if (!VODBBlobInfo((uint) nOrdinal, (uint) nPos, ref xNewVal))
			{
				DoError("DBBLOBINFO");
			}
			returnValue = xNewVal;
			return returnValue;
		}

		/// <summary>
		/// When clearing fails, the value returned by DoError becomes the result.
		/// </summary>
		public static bool DBClearFilter()
		{
			bool returnValue;
			bool result = VODBClearFilter();
			if (!result)
			{
				result = (bool) DoError("DBCLEARFILTER");
			}
			returnValue = result;
			return returnValue;
		}

		/// <summary>
		/// OrdListClear receives the bag before the order, which is the reverse of this function's
		/// own parameter order.
		/// </summary>
		[ClipperCallingConvention(new string[] { "uOrder", "cOrdBag" })]
		public static bool DBClearIndex(params __Usual[] p)
		{
			bool returnValue;
			__Usual orderID = ((p != null && p.Length > 0) ? p[0] : default(__Usual));
			__Usual ordBag = ((p != null && p.Length > 1) ? p[1] : default(__Usual));
			bool result = OrdListClear(ordBag, orderID);
			returnValue = result;
			return returnValue;
		}

		/// <summary>
		/// Passes the driver's result through directly and does not call DoError.
		/// </summary>
		public static bool DBClearRelation()
		{
			bool returnValue;
			bool value = VODBClearRelation();
			returnValue = value;
			return returnValue;
		}

		/// <summary>
		/// Passes the driver's result through directly. DBApp and DBAppDelim use this to close
		/// their extra area.
		/// </summary>
		public static bool DBCloseArea()
		{
			bool returnValue;
			bool value = VODBCloseArea();
			returnValue = value;
			return returnValue;
		}

		/// <summary>
		/// Passes the driver's result through directly and does not call DoError.
		/// </summary>
		public static bool DBCommit()
		{
			bool returnValue;
			bool value = VODBCommit();
			returnValue = value;
			return returnValue;
		}
	}
}
