/*
 * Provides runtime-library functions that a Visual Objects style program calls: date, number and
 * path settings, string resource lookup, formatted messages, memory release and work-area copying.
 * Most settings are a pair of overloads over the shared RuntimeState. The no-argument form reads
 * the value, and the one-argument form stores the new value and returns the old one. Date settings
 * such as SetCentury and SetDateCountry build a new format string and pass it through
 * SetDateFormat, which checks it before storing. Message text flows from __CavoStr into
 * VO_Sprintf. AFields and DBCopy work on the currently selected work area through DBStruct, DBInfo
 * and the VODB select calls.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Vulcan;
using Vulcan.Internal;
using RuntimeState = Vulcan.Runtime.State;


#pragma warning disable 1591

namespace VulcanRTFuncs
{
	public sealed partial class Functions
	{
		/// <summary>
		/// Copies the current work area's structure into whichever arguments are arrays. Each
		/// DBStruct row holds name, type, length and decimals in columns 0 to 3. The count copied
		/// is the field count cut to the shortest array passed. For example, 10 fields with a
		/// 4-element aNames and a 6-element aTypes copies 4 rows and returns 4.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "aNames", "aTypes", "aLens", "aDecs" })]
		public static uint AFields(params __Usual[] a)
		{
			// Missing trailing arguments stay default (NIL) usuals, so the type checks below skip
			// them and nothing is written for them.
			int argc = a == null ? 0 : a.Length;
			__Usual aOutNames = argc > 0 ? a[0] : default(__Usual);
			__Usual aOutTypes = argc > 1 ? a[1] : default(__Usual);
			__Usual aOutLens = argc > 2 ? a[2] : default(__Usual);
			__Usual aOutDecs = argc > 3 ? a[3] : default(__Usual);

			__Array aInfo = DBStruct();
			bool lForwardNames = false;
			bool lForwardTypes = false;
			bool lForwardLens = false;
			bool lForwardDecs = false;

			// With no structure, it returns 0 at once and leaves every output array untouched.
			if (Empty((__Usual)aInfo))
			{
				return 0u;
			}

			uint nLen = ALen(aInfo);

			// Only arguments of the type code the code then casts to __Array are filled. Each one
			// also lowers nLen to its length, so the loop never writes past any of them.
			if (UsualType(aOutNames) == 5u)
			{
				nLen = (uint)Min((__Usual)nLen, (__Usual)Len(aOutNames));
				lForwardNames = true;
			}
			if (UsualType(aOutTypes) == 5u)
			{
				nLen = (uint)Min((__Usual)nLen, (__Usual)Len(aOutTypes));
				lForwardTypes = true;
			}
			if (UsualType(aOutLens) == 5u)
			{
				nLen = (uint)Min((__Usual)nLen, (__Usual)Len(aOutLens));
				lForwardLens = true;
			}
			if (UsualType(aOutDecs) == 5u)
			{
				nLen = (uint)Min((__Usual)nLen, (__Usual)Len(aOutDecs));
				lForwardDecs = true;
			}

			// The count runs from 1 while elements are 0-based, so row nCount is read and written
			// at index nCount - 1.
			for (uint nCount = 1u; nCount <= nLen; nCount++)
			{
				int index = (int)nCount - 1;
				if (lForwardNames)
				{
					((__Array)aOutNames).__SetElement(aInfo.__GetElement(new int[] { index, 0 }), index);
				}
				if (lForwardTypes)
				{
					((__Array)aOutTypes).__SetElement(aInfo.__GetElement(new int[] { index, 1 }), index);
				}
				if (lForwardLens)
				{
					((__Array)aOutLens).__SetElement(aInfo.__GetElement(new int[] { index, 2 }), index);
				}
				if (lForwardDecs)
				{
					((__Array)aOutDecs).__SetElement(aInfo.__GetElement(new int[] { index, 3 }), index);
				}
			}

			// finished
			return nLen;
		}

		/// <summary>
		/// Chooses the overload by the usual's content: a number is taken as a string resource id,
		/// and a string as the format itself. Any other type raises an argument error that carries
		/// the rejected value.
		/// </summary>
		public static string VO_Sprintf(__Usual format, params object[] args)
		{
			if (IsNumeric(format))
			{
				return VO_Sprintf((uint)format, args);
			}
			else if (IsString(format))
			{
				return VO_Sprintf((string)format, args);
			}
			throw Vulcan.Error.ArgumentError("VULCANRTFUNCS.FUNCTIONS:VO_SPRINTF", nameof(format), 1u, new __Array(new __Usual[] { format }));
		}

		/// <summary>
		/// Loads the resource text with __CavoStr, which never returns an empty string, and formats
		/// it like a literal format.
		/// </summary>
		public static string VO_Sprintf(uint format, params object[] args)
		{
			string resultstring = VO_Sprintf(__CavoStr(format), args);
			return resultstring;
		}

		/// <summary>
		/// Only formats starting with "%V" are expanded; any other non-empty format is returned as
		/// is and args are ignored. The "%V" header is a run of 4-character groups, "%V", an
		/// argument digit and a marker character. Each group turns the first "%marker" in the text
		/// into a numbered .NET placeholder. A null or empty format gives a placeholder text
		/// followed by each argument after " | ".
		/// </summary>
		public static string VO_Sprintf(string format, params object[] args)
		{
			bool needToCancel = false;
			string result = "";
			int argnr;
			int nParams = args.Length;
			if (string.IsNullOrEmpty(format))
			{
				result = "<missing format string>";
				for (argnr = 1; argnr <= nParams; argnr++)
				{
					result = string.Concat(result, " | ", args[argnr - 1]);
				}
			}
			else if (format.StartsWith("%V"))
			{
				// A copy is needed because args is overwritten slot by slot below, while later
				// groups must still read the caller's original order.
				object[] originalargs = (object[])args.Clone();
				result = format;
				char c;
				argnr = 1;
				// Traced with "%V2a%V1b %b then %a" and args X, Y: the first group makes args[0] =
				// Y and "%a" becomes "{0}". The second makes args[1] = X and "%b" becomes "{1}".
				// This leaves " {1} then {0}". The leading space is removed and the result is "X
				// then Y".
				while (result.StartsWith("%V") && argnr <= nParams)
				{
					c = result[2];
					if (char.IsDigit(c))
					{
						// The digit is 1-based, so '2' picks originalargs[1].
						args[argnr - 1] = originalargs[c - '0' - 1]; // renumber arguments
					}
					else
					{
						needToCancel = true;
						break;
					}
					// result[3] is the marker. Its first "%marker" occurrence anywhere in the
					// remaining text is the spot replaced.
					int index = result.IndexOf("%" + result[3].ToString());
					if (index == -1)
					{
						needToCancel = true;
						break;
					}
					result = result.Remove(index, 2);
					result = result.Insert(index, "{" + (argnr - 1).ToString() + "}");
					// Strips the processed 4-character group, so the next group starts at index 0
					// for the loop test.
					result = result.Remove(0, 4);
					argnr++;
				}
				// A non-digit argument selector or a marker with no match abandons expansion. The
				// result then becomes an error text showing the format and the original arguments,
				// in their original order.
				if (needToCancel)
				{
					result = "<error in format string: '" + format + "'>";
					for (argnr = 1; argnr <= nParams; argnr++)
					{
						result = string.Concat(result, " | ", originalargs[argnr - 1]);
					}
				}
				else
				{
					// Drops the single character that separated the header from the message text,
					// as traced above, before string.Format fills the placeholders.
					result = result.Remove(0, 1);
					result = string.Format(result, args);
				}
			}
			else
			{
				result = format;
			}
			return result;
		}

		/// <summary>
		///  Convert a Unicode string to a string in the current Default codepage setting.
		///  </summary>
		public static string Wide2Multi(string cStr)
		{
			// We dont need any Unicode/Multibyte magic here because .Net strings
			// are unicode anyway.
			string retVal = cStr;
			return retVal;
		}

		/// <summary>
		/// Returns the order-information query result for code 8, cast to a string.
		/// </summary>
		public static string OrdBagExt()
		{
			return (string)DBOrderInfo((__Usual)8);
		}

		/// <summary>
		/// Wraps the __CavoStr text for the resource id in a usual.
		/// </summary>
		public static __Usual _GetStringDXAX(VOStringResources resid)
		{
			return (__Usual)__CavoStr((uint)resid);
		}

		/// <summary>
		/// Reports failure as false instead of throwing. Any exception from File.Move, such as a
		/// missing source or an existing target, gives false.
		/// </summary>
		public static bool FRename(string cSource, string cTarget)
		{
			bool ok = false;
			try
			{
				System.IO.File.Move(cSource, cTarget);
				ok = true;
			}
			catch
			{
				ok = false;
			}
			return ok;
		}

		//
		public static string __CavoStr(uint resid)
		{
			string retString = "";
			string resname = "";
			resname = Enum.GetName(typeof(VOStringResources), (object)resid);

			if (string.IsNullOrEmpty(resname))
			{
				retString = ": attempted to load unknown string resource id " + resid.ToString();
			}
			else
			{
				retString = SR.GetString(resname);
				if (string.IsNullOrEmpty(retString))
				{
					retString = SR_VOSDK.GetString(resname);
				}
				if (string.IsNullOrEmpty(retString))
				{
					retString = ": canot load string resource '" + resname + "'";
				}
			}
			return retString;
		}


		// Types

		public static __Array ClassTree(object o)
		{
			return TypeChain(o.GetType());
		}

		public static __Usual ATranslate(__Array aLookupTable, __Usual uValue)
		{
			return ATranslate(aLookupTable, uValue, false);
		}

		/// <summary>
		/// Looks up uValue in a table of [key, value] rows and returns the value of the first
		/// matching row, or NIL when no row matches. The table and its first element must both be
		/// arrays, or an error is raised.
		/// </summary>
		public static __Usual ATranslate(__Array aLookupTable, __Usual uValue, bool lSoftSeek)
		{
			__Usual uRet = default(__Usual);

			if (!IsArray((__Usual)aLookupTable) || !IsArray(aLookupTable.__GetElement(0)))
			{
				throw new Vulcan.Error(1u, "aLookupTable", SR.GetString("ATranslate1"));
			}

			int liMax = aLookupTable.Count;
			int i;

			// Exact mode compares with __InexactEquals. Soft-seek mode takes the first key that is
			// greater than or equal to uValue. For example, with keys 10, 20, 30 and uValue 15,
			// soft seek returns the second row's value and exact mode returns NIL.
			if (!lSoftSeek)
			{
				// Search for exact values
				for (i = 1; i <= liMax; i++)
				{
					if (__Usual.__InexactEquals(aLookupTable.__GetElement(new int[] { i - 1, 0 }), uValue))
					{
						uRet = aLookupTable.__GetElement(new int[] { i - 1, 1 });
						break;
					}
				}
			}
			else
			{
				// Search for the next highest value
				for (i = 1; i <= liMax; i++)
				{
					if (aLookupTable.__GetElement(new int[] { i - 1, 0 }) >= uValue)
					{
						uRet = aLookupTable.__GetElement(new int[] { i - 1, 1 });
						break;
					}
				}
			}
			return uRet;
		}

		/// <summary>
		/// A negative iDec keeps the value's own decimals. A negative iLen takes the width of the
		/// trimmed text of the value. When the value has no digits of its own, that width uses the
		/// global digits setting.
		/// </summary>
		public static __VOFloat FloatFormat(__VOFloat f, int iLen, int iDec)
		{
			if (iDec < 0)
			{
				iDec = f.Decimals;
			}
			if (iLen < 0)
			{
				iLen = NTrim((__Usual)new __VOFloat(f.Value, f.Digits >= 0 ? f.Digits : RuntimeState.Digits, iDec)).Length;
			}
			else if (iDec != 0 && iLen != 0 && iLen < iDec + 2)
			{
				iLen = iDec + 2;
			}

			f.Decimals = iDec;
			f.Digits = iLen;
			return f;
		}

		/// <summary>
		/// Reads through _FReadStr like FRead, but returns only the text and discards the count.
		/// </summary>
		public static unsafe string FreadStr(void* pHandle, uint dwCount)
		{
			string cRet = "";
			_FReadStr(pHandle, ref cRet, dwCount, false);
			return cRet;
		}
		//-------------------------------
		public static void InitSettings()
		{
			// Starts the international mode at "WINDOWS" through the same setter that application
			// code uses.
			SetInternational("WINDOWS");
		}
		//-------------------------------
		public static double Tan(double n)
		{
			return Math.Tan(n);
		}
		//-------------------------------
		public static string GetDateFormat()
		{
			return RuntimeState.DateFormat;
		}
		//-------------------------------
		public static void SetDefault(string cPathSpec)
		{
			// Makes sure the stored default path ends in a separator, and accepts either the
			// primary or the alternate one. For example, "C:\data" is stored as "C:\data\" where
			// the primary separator is a backslash.
			if (!cPathSpec.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) && cPathSpec.EndsWith(System.IO.Path.AltDirectorySeparatorChar.ToString()) == false)
			{
				cPathSpec += System.IO.Path.DirectorySeparatorChar.ToString();
			}
			RuntimeState.Default = cPathSpec;
		}
		//-------------------------------
		public static string GetPMExt()
		{
			return RuntimeState.PMExt;
		}
		//-------------------------------
		public static uint LockTries()
		{
			return RuntimeState.LockRetries;
		}
		//-------------------------------
		public static uint LockTries(uint value)
		{
			uint result;
			result = RuntimeState.LockRetries;
			RuntimeState.LockRetries = value;
			return result;
		}
		//-------------------------------
		public static string SetAMExt(string c)
		{
			string ret;
			ret = RuntimeState.AMExt;
			if (c == null)
			{
				c = "";
			}
			RuntimeState.AMExt = c;
			return ret;
		}
		//-------------------------------
		public static bool SetAnsi(bool d)
		{
			bool result;
			result = RuntimeState.Ansi;
			RuntimeState.Ansi = d;
			return result;
		}
		//-------------------------------
		public static bool SetAnsi()
		{
			return RuntimeState.Ansi;
		}
		//-------------------------------
		public static uint Month(__VODate d)
		{
			return (uint)d.Month;
		}
		//-------------------------------
		public static bool SetExact(bool l)
		{
			bool result;
			result = RuntimeState.Exact;
			RuntimeState.Exact = l;
			return result;
		}
		//-------------------------------
		public static bool SetExact()
		{
			return RuntimeState.Exact;
		}
		//-------------------------------
		[Obsolete("'Buffer()' is not supported, use MemAlloc() and MemFree() instead", true)]
		public static string Buffer(uint n)
		{
			return null;
		}
		//-------------------------------
		public static uint SetRddCodePage(uint d)
		{
			uint result;

			result = RuntimeState.RddCodePage;
			RuntimeState.RddCodePage = d;
			return result;
		}
		//-------------------------------
		public static uint SetRddCodePage()
		{
			return RuntimeState.RddCodePage;
		}
		//-------------------------------
		public static bool SetBeep(bool n)
		{
			bool result;
			result = RuntimeState.Bell;
			RuntimeState.Bell = n;
			return result;
		}
		//-------------------------------
		public static bool SetBeep()
		{
			return RuntimeState.Bell;
		}
		//-------------------------------
		public static string SetCollation()
		{
			return RuntimeState.Collation.ToString();
		}

		public static string SetCollation(string newCollation)
		{
			string ret;
			ret = RuntimeState.Collation;
			RuntimeState.Collation = newCollation;
			return ret;
		}
		//-------------------------------
		public static bool SetCentury()
		{
			return RuntimeState.Century;
		}
		//-------------------------------
		public static bool SetCentury(bool lDisplayCentury)
		{
			bool lOldSetting;
			lOldSetting = RuntimeState.Century;
			if (lOldSetting != lDisplayCentury)
			{
				string s = RuntimeState.DateFormat;
				if (lDisplayCentury)
				{
					s = s.Replace("YY", "YYYY");
				}
				else
				{
					s = s.Replace("YYYY", "YY");
				}
				SetDateFormat(s);
			}
			return lOldSetting;
		}
		//-------------------------------
		public static string SetColor()
		{
			return RuntimeState.Color;
		}
		//-------------------------------
		internal static void ResetConsoleColor(object o, EventArgs args)
		{
			Console.ResetColor();
		}


		/// <summary>
		/// Reads the previous value through the no-argument SetCPU before overwriting it.
		/// </summary>
		public static uint SetCPU(uint nNewSetting)
		{
			uint nOldSetting;
			nOldSetting = SetCPU();
			RuntimeState.CPU = nNewSetting;
			return nOldSetting;
		}
		//-------------------------------
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "nNew" })]
		public static uint DBSelect(params __Usual[] a)
		{
			__Usual nNew = default(__Usual);
			if (a != null && a.Length > 0)
			{
				nNew = a[0];
			}

			Default(ref nNew, (__Usual)0);
			uint nOld = 0u;
			VODBSelect((uint)nNew, ref nOld);
			return nOld;
		}
		//-------------------------------
		public static uint SetDateCountry()
		{
			return RuntimeState.DateCountry;
		}

		/// <summary>
		/// Only values below 9 that differ from the current country are applied. The year part has
		/// 2 or 4 digits according to the Century setting, so country 5 with century on gives
		/// "DD.MM.YYYY". Countries 3 and 4 share one layout. For 0, the format stays empty, so
		/// SetDateFormat rejects it and only DateCountry changes.
		/// </summary>
		public static uint SetDateCountry(uint n)
		{
			uint nOldSetting;
			string cFormat;
			nOldSetting = RuntimeState.DateCountry;
			cFormat = "";
			if (n != nOldSetting && n < 9u)
			{
				string cFormatInner;
				RuntimeState.DateCountry = n;
				if (RuntimeState.Century)
				{
					cFormat = "YYYY";
				}
				else
				{
					cFormat = "YY";
				}
				cFormatInner = "";
				if (n == 1u)
				{
					cFormatInner = "MM/DD/" + cFormat;
				}
				else if (n == 2u)
				{
					cFormatInner = cFormat + ".MM.DD";
				}
				else if (n == 3u || n == 4u)
				{
					cFormatInner = "DD/MM/" + cFormat;
				}
				else if (n == 5u)
				{
					cFormatInner = "DD.MM." + cFormat;
				}
				else if (n == 6u)
				{
					cFormatInner = "DD-MM-" + cFormat;
				}
				else if (n == 7u)
				{
					cFormatInner = cFormat + "/MM/DD";
				}
				else if (n == 8u)
				{
					cFormatInner = "MM-DD-" + cFormat;
				}
				SetDateFormat(cFormatInner);
			}
			return nOldSetting;
		}
		//-------------------------------
		[CLSCompliant(false)]
		public static unsafe ushort MemFree(void* p)
		{
			ushort result;
			MemBlockStart* memptr = null;
			try
			{
				result = (ushort)0xFFFF;
				if (_MemFindPtr(p, ref memptr))
				{
					Functions.AllocatedBytes -= memptr->dwSize;
					Marshal.FreeHGlobal(new IntPtr(memptr));
					result = (ushort)0x0000;
				}
			}
			catch
			{
				result = (ushort)0xFFFF;
			}

			return result;
		}

		/// <summary>
		/// The format is upper-cased and stored only if it contains "MM", "DD" and "YY" somewhere,
		/// in any order. For example, "dd-mm-yyyy" is stored as "DD-MM-YYYY", while "MM/YYYY" is
		/// rejected and the old format kept; null or empty also returns false.
		/// </summary>
		public static bool SetDateFormat(string newFormat)
		{
			bool success = false;
			if (!string.IsNullOrEmpty(newFormat))
			{
				newFormat = newFormat.ToUpperInvariant();
				int posMonth = newFormat.IndexOf("MM", StringComparison.Ordinal);
				int posDay = newFormat.IndexOf("DD", StringComparison.Ordinal);
				int posYear = newFormat.IndexOf("YY", StringComparison.Ordinal);
				if ((posMonth > -1) && (posDay > -1) && (posYear > -1))	// Day-Month-Year
				{
					success = true;
					RuntimeState.DateFormat = newFormat;
				}
			}
			return success;
		}
		//-------------------------------
		public static unsafe uint FRead(void* pHandle, ref string refC, uint dwCount)
		{
			return _FReadStr(pHandle, ref refC, dwCount, false);
		}

		public static uint SetDecimal(uint n)
		{
			uint result;
			result = RuntimeState.Decimals;
			RuntimeState.Decimals = n;
			return result;
		}
		//-------------------------------
		public static uint SetDecimal()
		{
			return RuntimeState.Decimals;
		}
		//-------------------------------
		public static uint SetDecimalSep(uint sep)
		{
			uint result;
			result = RuntimeState.DecimalSep;
			RuntimeState.DecimalSep = sep;
			// Clears the cached _ValRegex whenever the separator changes, as SetThousandSep also
			// does, so the cached object is not kept across a separator change.
			_ValRegex = null;
			return result;
		}
		//-------------------------------
		public static uint SetDecimalSep()
		{
			return RuntimeState.DecimalSep;
		}
		//-------------------------------
		public static string GetDefault()
		{
			return RuntimeState.Default;
		}
		//-------------------------------
		public static double Cot(double n)
		{
			// Computed as cosine over sine in double arithmetic, so where the sine is zero the
			// IEEE division yields an infinity or NaN rather than an exception.
			return Math.Cos(n) / Math.Sin(n);
		}
		//-------------------------------
		public static bool SetDeleted(bool d)
		{
			bool result;
			result = RuntimeState.Deleted;
			RuntimeState.Deleted = d;
			return result;
		}
		//-------------------------------
		public static bool SetDeleted()
		{
			return RuntimeState.Deleted;
		}
		//-------------------------------
		public static uint SetEpoch(uint uiEpoch)
		{
			uint uiRet;

			uiRet = RuntimeState.Epoch;
			RuntimeState.Epoch = uiEpoch;
			// Epoch is always stored, but EpochYear and EpochCent change only for values below
			// 7800. For example, 1910 gives EpochYear 10 and EpochCent (19 + 1) * 100 = 2000.
			if (uiEpoch < 7800u)
			{
				RuntimeState.EpochYear = uiEpoch % 100u;
				RuntimeState.EpochCent = (uiEpoch / 100u + 1u) * 100u;
			}
			return uiRet;
		}
		//-------------------------------
		public static uint SetEpoch()
		{
			return RuntimeState.Epoch;
		}
		//-------------------------------
		public static bool IsMethod(object o, string cName)
		{
			// A null object gives false without calling the helper.
			return o != null ? __IsMethodHelper(o.GetType(), cName) : false;
		}
		//-------------------------------
		public static bool SetExclusive()
		{
			return RuntimeState.Exclusive;
		}
		//-------------------------------
		public static bool SetExclusive(bool value)
		{
			bool ret;
			ret = RuntimeState.Exclusive;
			RuntimeState.Exclusive = value;
			return ret;
		}
		//-------------------------------
		public static bool SetFixed(bool l)
		{
			bool result;

			result = RuntimeState.Fixed;
			RuntimeState.Fixed = l;
			return result;
		}
		//-------------------------------
		public static bool SetFixed()
		{
			return RuntimeState.Fixed;
		}
		//-------------------------------
		public static __Array ACloneShallow(__Array a)
		{
			// Delegates to CopyArray with its flag set to true.
			return CopyArray(a, true);
		}
		//-------------------------------
		public static bool SetHPLock()
		{
			return RuntimeState.HPLocking;
		}
		//-------------------------------
		public static bool SetHPLock(bool value)
		{
			bool ret;
			ret = RuntimeState.HPLocking;
			RuntimeState.HPLocking = value;
			return ret;
		}
		//-------------------------------
		public static string SetInternational()
		{
			return RuntimeState.International;
		}
		//-------------------------------
		public static string SetInternational(string c)
		{
			string result;
			result = RuntimeState.International;
			RuntimeState.International = c;
			return result;
		}
		//-------------------------------
		public static uint SetMath()
		{
			uint dwMath;
			// Math is derived lazily from the CPU setting the first time it is read as 0. 386, 486
			// and 586 map to 387, 487 and 587, and any other CPU value is copied as is. The
			// derived value is stored, so later reads skip this step.
			if (RuntimeState.Math == 0u)
			{
				uint dwCPU;
				dwCPU = SetCPU();
				if (dwCPU == 386u)
				{
					RuntimeState.Math = 387u;
				}
				else if (dwCPU == 486u)
				{
					RuntimeState.Math = 487u;
				}
				else if (dwCPU == 586u)
				{
					RuntimeState.Math = 587u;
				}
				else
				{
					RuntimeState.Math = dwCPU;
				}
			}
			dwMath = RuntimeState.Math;
			return dwMath;
		}
		//-------------------------------
		public static uint SetMath(uint nNewSetting)
		{
			uint nOldSetting;
			// Reads the old value through SetMath(), so a lazily derived default can be the value
			// returned here.
			nOldSetting = SetMath();
			RuntimeState.Math = nNewSetting;
			return nOldSetting;
		}

		// Paths
		public static string SetPMExt(string c)
		{
			string ret;
			ret = RuntimeState.PMExt;
			if (c == null)
			{
				c = "";
			}
			RuntimeState.PMExt = c;
			return ret;
		}

		public static string GetCurPath()
		{
			return RuntimeState.Path;
		}
		//-------------------------------
		public static uint GetTickCountLow()
		{
			// Environment.TickCount counts milliseconds; the result is that count times 10, cast
			// to uint.
			return (uint)(Environment.TickCount * 10);
		}
		//-------------------------------
		public static bool SetScience(bool l)
		{
			bool result;
			result = RuntimeState.Science;
			RuntimeState.Science = l;
			return result;
		}
		//-------------------------------
		public static bool SetScience()
		{
			return RuntimeState.Science;
		}
		//-------------------------------
		public static bool SetSoftSeek()
		{
			return RuntimeState.SoftSeek;
		}
		//-------------------------------
		public static bool SetSoftSeek(bool value)
		{
			bool oldValue;
			oldValue = RuntimeState.SoftSeek;
			RuntimeState.SoftSeek = value;
			return oldValue;
		}
		//-------------------------------
		public static __VODate CToD(string cDate)
		{
			return CToD(cDate, RuntimeState.DateFormat);
		}
		//-------------------------------
		public static __VODate CToD(string cDate, string cDateFormat)
		{
			__VODate result = default(__VODate);
			if (string.IsNullOrEmpty(cDate))
			{
				return result;
			}
			int posMonth, posDay, posYear;
			// Check if we have the century in the Date arg but not the format
			int len = cDate.Length;
			// Reconciles 2- and 4-digit years. An 8-character date against a 10-character "…YYYY"
			// format whose char 5 is not a digit trims the format to 8. For example, "12/31/99"
			// with "MM/DD/YYYY" is read with "MM/DD/YY".
			if (len == 8 && cDateFormat.Length == 10 && cDateFormat.EndsWith("YYYY"))
			{
				if ("0123456789".IndexOf(cDate[5]) == -1)
				{
					//trim off the last two chars for this format.
					cDateFormat = cDateFormat.Substring(0, 8);
				}
			}
			else if (len == 10 && cDateFormat.Length == 8 && cDateFormat.EndsWith("YY"))
			{
				if ("0123456789".IndexOf(cDateFormat[5]) == -1)
				{
					//Expand the the format by two chars.
					cDateFormat += "YY";
				}
			}
			// The date must be at least as long as the format, so every digit position read below
			// lies inside the string.
			if (len >= cDateFormat.Length)
			{
				posDay = cDateFormat.IndexOf("DD", StringComparison.Ordinal);
				posMonth = cDateFormat.IndexOf("MM", StringComparison.Ordinal);
				posYear = cDateFormat.IndexOf("YY", StringComparison.Ordinal);
				if ((posMonth > -1) && (posDay > -1) && (posYear > -1))    // Day-Month-Year
				{
					posDay = GetNumber(cDate, posDay, 2);
					posMonth = GetNumber(cDate, posMonth, 2);
					if (cDateFormat.IndexOf("YYYY", StringComparison.Ordinal) > -1)
					{
						posYear = GetNumber(cDate, posYear, 4);
					}
					else
					{
						posYear = GetNumber(cDate, posYear, 2);
					}
					// A date is built only with a positive day and month and a non-negative year.
					if ((posDay > 0) && (posMonth > 0) && (posYear > -1))
					{
						result = ConDate((uint)posYear, (uint)posMonth, (uint)posDay);
					}
				}
			}
			return result;
		}
		//-------------------------------
		public static uint SetThousandSep(uint sep)
		{
			uint result;
			result = RuntimeState.ThousandSep;
			RuntimeState.ThousandSep = sep;
			_ValRegex = null;
			return result;
		}
		//-------------------------------
		public static uint SetThousandSep()
		{
			return RuntimeState.ThousandSep;
		}
		//-------------------------------
		// Formatting
		public static uint GetTimeSep()
		{
			return RuntimeState.TimeSep;
		}
		//-------------------------------
		public static uint Day(__VODate d)
		{
			return (uint)d.Day;
		}
		//-------------------------------
		public static double ATan(double n)
		{
			return Math.Atan(n);
		}

		public static uint Year(__VODate d)
		{
			return (uint)d.Year;
		}
		//-------------------------------
		public static string AmPm(string c)
		{
			string result;
			int wHours, wMinutes, wSeconds;
			result = "";
			if (c.Length == 8)
			{
				wHours = GetNumber(c, 0, 2);
				wMinutes = GetNumber(c, 3, 2);
				wSeconds = GetNumber(c, 6, 2);
				if (wHours >= 0 && wHours <= 23 && wMinutes >= 0 && wMinutes <= 60 && wSeconds >= 0 && wSeconds <= 60)
				{
					result = _TimeString(wHours, wMinutes, wSeconds, true, GetAMExt(), GetPMExt());
				}
			}
			return result;
		}

		/// <summary>
		/// Copies the current work area to cFile. A whole-file DBFileCopy is used only when no
		/// field list, scope, driver or RDD list is given and the three DBInfo/DBOrderInfo checks
		/// pass. Otherwise a new table is created from the filtered structure, opened and filled
		/// with DBTrans. Errors are handed to the installed error handler, and false is returned.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "cFile", "acFields", "cbForCondition", "cbWhileCondition", "nNext", "nRecord", "lRest", "cDriver", "acRDDs" })]
		public static bool DBCopy(params __Usual[] a)
		{
			int argc = a == null ? 0 : a.Length;
			__Usual cFile = argc > 0 ? a[0] : default(__Usual);
			__Usual acFields = argc > 1 ? a[1] : default(__Usual);
			__Usual cbForCondition = argc > 2 ? a[2] : default(__Usual);
			__Usual cbWhileCondition = argc > 3 ? a[3] : default(__Usual);
			__Usual nNext = argc > 4 ? a[4] : default(__Usual);
			__Usual nRecord = argc > 5 ? a[5] : default(__Usual);
			__Usual lRest = argc > 6 ? a[6] : default(__Usual);
			__Usual cDriver = argc > 7 ? a[7] : default(__Usual);
			__Usual acRDDs = argc > 8 ? a[8] : default(__Usual);

			// NewSelect starts at 0, so the cleanup paths close a second area only when one was
			// actually opened.
			uint OldSelect, NewSelect = 0u;
			__Array aDBStruct;
			bool lRet;
			__Usual uErrHandler, e;

			bool lOldAnsi = SetAnsi();
			OldSelect = VODBGetSelect();
			lRet = false;

			// Installs CopyErrorBlock. The value it returns is kept, evaluated with any error
			// below and put back at the end.
			uErrHandler = (__Usual)__ErrorBlockNoWarning((Codeblock)new Codeblocks.CopyErrorBlock());
			try
			{
				Vulcan.Internal.CompilerServices.EnterBeginSequence();
				try
				{
					// Copying without an open area raises a command error through the same
					// wrapping used below.
					if (!Used())
					{
						object error = __Usual.ToObject(BuildDbCommandError());
						if (!(error is Exception))
						{
							error = new Vulcan.Internal.VulcanWrappedException(error);
						}
						throw (Exception)error;
					}

					bool lIsDbf = (bool)DBInfo((__Usual)25);
					if (Empty(acFields) && IsNil(cbForCondition) &&
						IsNil(cbWhileCondition) && IsNil(nNext) &&
						IsNil(nRecord) && Empty(lRest) &&
						IsNil(cDriver) && IsNil(acRDDs) &&
						lIsDbf == lOldAnsi &&
						DBInfo((__Usual)38) == (__Usual)(object)null &&
						DBOrderInfo((__Usual)44) == (__Usual)0)
					{
						lRet = DBFileCopy(DBInfo((__Usual)23), cFile, DBInfo((__Usual)24));
					}
					else
					{
						// __DBFLEDIT narrows the structure to acFields; an empty result is raised
						// as an argument error.
						aDBStruct = __DBFLEDIT(DBStruct(), (__Array)acFields, null);
						if (Empty((__Usual)aDBStruct))
						{
							object error = __Usual.ToObject(BuildArgumentError(5u, 2u));
							if (!(error is Exception))
							{
								error = new Vulcan.Internal.VulcanWrappedException(error);
							}
							throw (Exception)error;
						}
						DBCreate(cFile, (__Usual)aDBStruct, cDriver, __Usual._NIL, (__Usual)__UniqueAlias((string)cFile), __Usual._NIL, __Usual._NIL, acRDDs);
						if (!lOldAnsi && (bool)DBInfo((__Usual)25)) //  *compatibility with C5.2 below
						{
							SetAnsi(true);
						}
						DBUseArea((__Usual)true, cDriver, cFile, (__Usual)__UniqueAlias((string)cFile), __Usual._NIL, __Usual._NIL, __Usual._NIL, __Usual._NIL, acRDDs);

						// Reselecting the original area writes the area just opened into
						// NewSelect, which is how the target's number is learned for DBTrans and
						// cleanup.
						VODBSelect(OldSelect, ref NewSelect);
						lRet = DBTrans((__Usual)NewSelect, (__Usual)aDBStruct, cbForCondition, cbWhileCondition, nNext, nRecord, lRest);

						// Closes the target area and returns to the source area, so the caller's
						// selection is unchanged after a successful copy.
						if (NewSelect != 0u)
						{
							VODBSetSelect((int)NewSelect);
							VODBCloseArea();
						}
						VODBSetSelect((int)OldSelect);
					}
				}
				finally
				{
					Vulcan.Internal.CompilerServices.ExitBeginSequence();
				}
			}
			catch (Exception ex)
			{
				// Unwraps non-Exception throws and VulcanWrappedException values, and converts
				// other .NET exceptions into Vulcan.Error. This lets FuncSym be set on the error
				// before the handler sees it.
				object error = ex is RuntimeWrappedException ? ((RuntimeWrappedException)ex).WrappedException : ex;
				if (error is Vulcan.Internal.VulcanWrappedException)
				{
					error = ((Vulcan.Internal.VulcanWrappedException)error).value;
				}
				else if (!(error is Vulcan.Error) && error is Exception)
				{
					error = Vulcan.Error._WrapRawException((Exception)error);
				}
				e = new __Usual(error);
				// On failure the Ansi setting, the target area and the original selection are
				// restored before the error handler runs.
				SetAnsi(lOldAnsi);
				if (NewSelect != 0u)
				{
					VODBSetSelect((int)NewSelect);
					VODBCloseArea();
				}
				VODBSetSelect((int)OldSelect);
				((Vulcan.Error)__Usual.ToObject(e)).FuncSym = new __Symbol("DBCOPY");
				Eval(uErrHandler, e);
			}

			// Restores the kept error block and the Ansi setting on both the success and the
			// handled-error paths.
			__ErrorBlockNoWarning((Codeblock)uErrHandler);
			SetAnsi(lOldAnsi);

			// finished
			return lRet;
		}
		//-------------------------------

		public static string CDoW(__VODate d)
		{
			// The "dddd" pattern gives the full day name in the current culture.
			return d.ToDateTime().ToString("dddd");
		}
	}
}
