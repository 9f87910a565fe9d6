/*
 * A partial set of static runtime helpers that map xBase-style calls onto .NET and the runtime's
 * shared State. They cover nationality tables, descending sort keys, numeric formatting, macro
 * evaluation, file-search queries, work-area structure and join lists, and Clipper-style array
 * fill and sort. Several setters write a State field and return its old value, so callers can
 * restore it later. The FFirst, FNext, FName, FSize, FDate and FTime wrappers all go through the
 * shared FileFinder, and the query functions take no arguments. __TargetFields reads the current
 * area first and then switches the selection to the alias before reading it.
 */
#pragma warning disable 1591
using System;
using System.Text;
using Vulcan;
using Vulcan.Internal;
using Vulcan.RDD;
using Vulcan.Runtime;

namespace VulcanRTFuncs
{
	public sealed partial class Functions
	{
		/// <summary>
		/// Reads the Windows Forms Middle-East (right-to-left) flag, so this depends on
		/// System.Windows.Forms being available.
		/// </summary>
		[CFUnavailableAttribute]
		public static bool IsBiDi()
		{
			// BiDi (bi-directional)
			bool l = System.Windows.Forms.SystemInformation.MidEastEnabled;
			return l;
		}

		/// <summary>
		/// Matches only the upper-cased base name, so a path like "c:\x\german.dll" and the bare
		/// name "GERMAN" both select GERMAN. If the match succeeds, the full original argument and
		/// the table bytes go to State.SetNatDLL.
		/// </summary>
		public static bool SetNatDll(string cNewDLL)
		{
			string cDll;
			bool l;
			object oLang;
			string cLang = "";
			// Returns before the name is parsed, so ToUpper never runs on a null name.
			if (cNewDLL == null)
			{
				return false;
			}
			l = true;
			cDll = System.IO.Path.GetFileNameWithoutExtension(cNewDLL).ToUpper();
			// VO28NAT installs an empty table and returns true without touching the resources.
			if (cDll == "VO28NAT")
			{
				State.SetNatDLL("VO28NAT", new byte[0]);
				return true;
			}
			else if (cDll == "BRAZIL")
				cLang = cDll;
			else if (cDll == "CROATIA")
				cLang = cDll;
			else if (cDll == "CZECH852")
				cLang = cDll;
			else if (cDll == "CZECH895")
				cLang = cDll;
			else if (cDll == "DANISH")
				cLang = cDll;
			else if (cDll == "DUTCH")
				cLang = cDll;
			else if (cDll == "FINNISH")
				cLang = cDll;
			else if (cDll == "FRENCH")
				cLang = cDll;
			else if (cDll == "GERMAN")
				cLang = cDll;
			else if (cDll == "GERMAN2")
				cLang = cDll;
			else if (cDll == "HUNG852")
				cLang = cDll;
			else if (cDll == "HUNGCWI")
				cLang = cDll;
			else if (cDll == "ITALIAN")
				cLang = cDll;
			else if (cDll == "NORWEGN")
				cLang = cDll;
			else if (cDll == "POL-ISO")
				cLang = cDll;
			else if (cDll == "POL-MAZ")
				cLang = cDll;
			else if (cDll == "POL852")
				cLang = cDll;
			else if (cDll == "PORT850")
				cLang = cDll;
			else if (cDll == "PORT860")
				cLang = cDll;
			else if (cDll == "ROMANIA")
				cLang = cDll;
			else if (cDll == "RUSSIAN")
				cLang = cDll;
			else if (cDll == "SERBIA")
				cLang = cDll;
			else if (cDll == "SL-W-95")
				cLang = cDll;
			else if (cDll == "SL-W-AS7")
				cLang = cDll;
			else if (cDll == "SL-W-EE")
				cLang = cDll;
			else if (cDll == "SLOV852")
				cLang = cDll;
			else if (cDll == "SLOV895")
				cLang = cDll;
			else if (cDll == "SPANISH")
				cLang = cDll;
			else if (cDll == "SWEDISH")
				cLang = cDll;
			else if (cDll == "UK")
				cLang = cDll;
			else
				l = false;
			// For every accepted name, cLang equals the upper-cased base name, and that name is
			// the resource key.
			if (l)
			{
				// A missing resource, or one that is not a byte array, lands in the catch and
				// yields false instead of an exception.
				try
				{
					RES_Collation oCollation = new RES_Collation();
					oLang = oCollation.GetObject(cLang);
					byte[] aBytes = (byte[])oLang;
					l = State.SetNatDLL(cNewDLL, aBytes);
				}
				catch
				{
					l = false;
				}
			}
			return l;
		}

		[Obsolete("'_DynCheck()' is not supported and always returns TRUE")]
		public static bool _DynCheck()
		{
			return true;
		}

		/// <summary>
		/// Maps a value so that its natural order is reversed. Strings are inverted by character
		/// code, dates are subtracted from a fixed constant, logics are negated and integers and
		/// floats change sign. Any other type comes back unchanged.
		/// </summary>
		public static __Usual Descend(__Usual uValue)
		{
			if (uValue.IsString)
			{
				return (__Usual)InvertCharCodes((string)uValue);
			}
			else if (uValue.IsDate)
			{
				// Subtracting from a constant reverses date order: a later date gives a smaller
				// result.
				return (__Usual)(__VODate)(6364425u - (uint)(__VODate)uValue);
			}
			else if (uValue.IsLogic)
			{
				return (__Usual)(!(bool)uValue);
			}
			else if (uValue.IsInteger)
			{
				return (__Usual)(-(int)uValue);
			}
			else if (uValue.IsFloat)
			{
				return (__Usual)(-(__VOFloat)uValue);
			}
			return uValue;
		}

		/// <summary>
		/// A length of 0 means State.Digits, and a decimals value of uint.MaxValue means the
		/// number's own decimals. If the field cannot hold the decimals plus two characters, it is
		/// filled with asterisks. For example, length 4 with 3 decimals fails 4 &lt; 5 and gives
		/// "****". A length of uint.MaxValue skips that check.
		/// </summary>
		public static string Str3(__VOFloat nNumber, uint nLength, uint nDecimals)
		{
			string cString;
			if (nLength == 0u)
			{
				nLength = (uint)State.Digits;
			}
			if (nDecimals == uint.MaxValue)
			{
				nDecimals = (uint)nNumber.Decimals;
			}
			if (nDecimals != 0u && nLength != uint.MaxValue && nLength < nDecimals + 2u)
			{
				cString = new string('*', (int)nLength);
			}
			else
			{
				cString = FormatFixedField(nNumber, nLength, nDecimals);
			}

			return cString;
		}

		/// <summary>
		/// Each character below 256 becomes 255 minus its code: 'A' (65) becomes 190, and 255
		/// becomes 0. Higher characters are kept as they are. Applying the function twice restores
		/// the input, and an empty string comes back empty.
		/// </summary>
		internal static string InvertCharCodes(string s)
		{
			StringBuilder sB;
			sB = new StringBuilder(s);
			int last;
			last = s.Length - 1;
			for (int index = 0; index <= last; index++)
			{
				if (sB[index] < 256)
				{
					sB[index] = (char)((uint)'ÿ' - (uint)sB[index]);
				}
			}
			return sB.ToString();
		}

		/// <summary>
		/// The Psz overload converts to a string first and then behaves like the string overload.
		/// </summary>
		public static bool FFirst(__Psz pszFile, uint wAttr)
		{
			bool lReturn = FileFinder.FFirst(Psz2String(pszFile), wAttr);
			return lReturn;
		}

		public static bool FFirst(string sFile, uint wAttr)
		{
			bool lReturn = FileFinder.FFirst(sFile, wAttr);
			return lReturn;
		}

		/// <summary>
		/// Same set-and-return-previous pattern as SetDigit and SetMacroCompiler.
		/// </summary>
		public static uint SetTimeSep(uint n)
		{
			uint dOldTimeSep;
			dOldTimeSep = State.TimeSep;
			State.TimeSep = n;
			return dOldTimeSep;
		}

		public static __Usual Evaluate(string macroExpression)
		{
			return Evaluate(macroExpression, true);
		}

		/// <summary>
		/// Compiles through State.MacroCompiler. A compile exception is rethrown as an argument
		/// error that carries the expression and the syntax flag. If no compiler is loaded, an
		/// Error with code 32 is thrown. A clean compile is evaluated with no arguments and its
		/// result returned.
		/// </summary>
		public static __Usual Evaluate(string macroExpression, bool voCompatibleSyntax)
		{
			System.Reflection.Module module;
			ICodeblock icbEval;
			module = State.AppModule;
			// Uses this library's own module when no application module is registered in State.
			if ((object)module == null)
			{
				module = typeof(Functions).Module;
			}
			bool lEvalError = false;
			_Codeblock cb = null;
			if ((object)State.MacroCompiler != null)
			{
				try
				{
					icbEval = State.MacroCompiler.Compile(macroExpression, voCompatibleSyntax, module, ref lEvalError);
					cb = new _Codeblock(icbEval, macroExpression);
				}
				catch (Exception e)
				{
					throw Error.ArgumentError("VULCANRTFUNCS.FUNCTIONS:EVALUATE", "macroExpression", 1u, e.Message,
						new __Array(new __Usual[] { (__Usual)macroExpression, (__Usual)voCompatibleSyntax }));
				}
			}
			else
			{
				Error ex = new Error(32u, "Could not load the macro compiler");
				throw ex;
			}
			// If the compiler set lEvalError, the block is returned as a codeblock value without
			// being run.
			if (cb != null && !lEvalError)
			{
				return new __Usual(((Codeblock)cb).EvalBlock(new object[0]));
			}
			return (__Usual)(Codeblock)cb;
		}

		public static bool IsByRef(__Usual u)
		{
			return u.IsByRef;
		}

		public static bool FNext()
		{
			bool lReturn = FileFinder.FNext();
			return lReturn;
		}

		/// <summary>
		/// Counts matches through FileFinder. The Psz overload converts to a string first.
		/// </summary>
		public static uint FFCount(__Psz pszFile, uint wAttr)
		{
			uint lReturn = FileFinder.FFCount(Psz2String(pszFile), wAttr);
			return lReturn;
		}

		public static uint FFCount(string sFile, uint wAttr)
		{
			uint lReturn = FileFinder.FFCount(sFile, wAttr);
			return lReturn;
		}

		/// <summary>
		/// Keeps the text after the first '&gt;', trimmed and upper-cased: "cust-&gt;name " gives
		/// "NAME". A name without '&gt;' is kept whole, since At's 0 plus 1 starts the substring at
		/// the first character.
		/// </summary>
		internal static string GetFieldName(string cName)
		{
			string cAlias;
			cAlias = Trim(Upper(SubStr((__Usual)cName, (__Usual)(At(">", cName) + 1u))));
			return cAlias;
		}

		/// <summary>
		/// Caps the new value at 30 (40 becomes 30) but leaves smaller or negative values as given.
		/// Returns the old setting.
		/// </summary>
		public static int SetDigit(int n)
		{
			int nPrevious = State.Digits;
			// The total number of digits of precision used by the run-time system in calculations and in string conversion functions
			State.Digits = Math.Min(n, 30);
			return nPrevious;
		}

		public static int SetDigit()
		{
			int nVal = State.Digits;
			return nVal;
		}

		public static string FName()
		{
			string cReturn = FileFinder.FName();
			return cReturn;
		}

		/// <summary>
		/// Narrows FileFinder's size to uint. FSize64 returns the same value as a long.
		/// </summary>
		public static uint FSize()
		{
			uint lReturn = (uint)FileFinder.FSize();
			return lReturn;
		}

		/// <summary>
		/// Decimals come from State when Fixed is on, otherwise from the number. Width is the
		/// number's own digits when DigitFixed is on and they are nonzero. Otherwise it is
		/// iStateDigits (30 for -1) plus decimals plus one for the point, capped at 30. Example: 10
		/// digits and 2 decimals give 13, while 28 and 4 give 33, capped to 30.
		/// </summary>
		internal static string FormatFloat(__VOFloat voflTemp, int iStateDigits)
		{
			uint dDigits, dDecimals;
			if (State.Fixed)
			{
				dDecimals = State.Decimals;
			}
			else
			{
				dDecimals = (uint)voflTemp.Decimals;
			}
			if (State.DigitFixed && voflTemp.Digits != 0)
			{
				dDigits = (uint)voflTemp.Digits;
			}
			else
			{
				dDigits = (uint)(iStateDigits != -1 ? iStateDigits : 30);
				if (dDecimals != 0u)
				{
					dDigits += dDecimals + 1u;
					dDigits = Math.Min(dDigits, 30u);
				}
			}
			return FormatFloatField(voflTemp, dDigits, dDecimals, iStateDigits);
		}

		/// <summary>
		/// Returns the total size of the current drive via DriveInfo.TotalSize.
		/// </summary>
		public static long DiskSpace()
		{
			return DiskSpace(CurDrive());
		}

		public static long DiskSpace(uint nDrive)
		{
			// Drive numbers count from 1: 'a' + 3 - 1 gives "c".
			return DiskSpace(((char)('a' + nDrive - 1u)).ToString());
		}

		public static long DiskSpace(string cDrive)
		{
			// string	drive letter, like "C:\" or "C:".
			// returns	The size of the drive, in bytes.
			return new System.IO.DriveInfo(cDrive).TotalSize;
		}

		public static long FSize64()
		{
			return FileFinder.FSize();
		}

		/// <summary>
		/// A null block raises a NullArgumentError. Otherwise the block's parameter count is
		/// returned as a usual.
		/// </summary>
		public static __Usual CParamCount(Codeblock cbBlock)
		{
			if (cbBlock == null)
			{
				throw Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:CPARAMCOUNT", "cbBlock", 1u);
			}
			return (__Usual)cbBlock.PCount();
		}

		public static __VODate FDate()
		{
			__VODate dateReturn = FileFinder.FDate();
			return dateReturn;
		}

		/// <summary>
		/// Decides whether input text means true under a picture. An empty value with lNullable is
		/// false. The accepted words are a fixed English set when 'L' appears in the template or
		/// the function letters, and localized resource words otherwise.
		/// </summary>
		internal static bool IsTrueLogical(string cValue, string cSayPicture, bool lNullable)
		{
			bool lLeft = false, lReturn = false;
			string cTrimmed = "";
			string cCheck = "";
			string cPicture = "";
			uint dwValLen, dwI, dwPicLen;
			string cPicFunc = "";
			__Array aLogics;

			cPicture = cSayPicture;
			cTrimmed = AllTrim(cValue);
			dwValLen = Len(cTrimmed);

			if (SubStr((__Usual)cSayPicture, (__Usual)1, (__Usual)1) == "@")
			{
				// Splits "@func template" at the first space. "@R YYY" gives function "R" and
				// template "YYY". "@L" has no space, so the position falls back to length minus 1,
				// giving function "L" and an empty template.
				int nivcPos = (int)At(" ", cSayPicture);
				nivcPos = nivcPos - 2;
				if (nivcPos < 0)
				{
					nivcPos = (int)Len(cSayPicture) - 1;
				}
				cPicture = AllTrim(SubStr((__Usual)cSayPicture, (__Usual)(nivcPos + 2)));
				cPicFunc = Upper(SubStr((__Usual)cSayPicture, (__Usual)2, (__Usual)nivcPos));
				if (InStr("R", cPicFunc))
				{
					lLeft = true;
				}
			}
			if (Empty((__Usual)cTrimmed) && lNullable)
			{
				lReturn = false;
			}
			else
			{
				aLogics = ArrayCreate(5u);
				// PRESET valid values "True" "Yes"
				if (InStr("L", cPicture) || InStr("L", cPicFunc))
				{
					aLogics.__SetElement((__Usual)"TRUE", 0);
					aLogics.__SetElement((__Usual)".T.", 1);
					aLogics.__SetElement((__Usual)"T", 2);
					aLogics.__SetElement((__Usual)"YES", 3);
					aLogics.__SetElement((__Usual)"Y", 4);
				}
				else
				{
					aLogics.__SetElement(SetLiteral(new __Usual[] { new __Usual((object)VOStringResources.RT_MSG_LONG_TRUE) }), 0);
					aLogics.__SetElement((__Usual)".T.", 1);
					aLogics.__SetElement(SetLiteral(new __Usual[] { new __Usual((object)VOStringResources.RT_MSG_SHORT_TRUE) }), 2);
					aLogics.__SetElement(SetLiteral(new __Usual[] { new __Usual((object)VOStringResources.RT_MSG_LONG_YES) }), 3);
					aLogics.__SetElement(SetLiteral(new __Usual[] { new __Usual((object)VOStringResources.RT_MSG_SHORT_YES) }), 4);
				}
				// Without a template, the whole trimmed, upper-cased value must exactly equal one
				// of the five words.
				if (cPicture == "")
				{
					if (AScanExact((__Usual)aLogics, (__Usual)Upper(cTrimmed)) != 0u)
					{
						lReturn = true;
					}
				}
				else
				{
					dwPicLen = Len(cPicture);
					// With R, the loop walks the template to its first Y or L. It checks the value
					// character at that same position, and stops once the position passes the
					// value's length.
					if (lLeft)
					{
						dwI = 0u;
						for (uint n = 1u; n <= dwPicLen; n++)
						{
							dwI = dwI + 1u;
							if (dwI > dwValLen)
							{
								break;
							}
							if (InStr(SubStr((__Usual)cPicture, (__Usual)n, (__Usual)1), "YL"))
							{
								cCheck = SubStr((__Usual)cValue, (__Usual)dwI, (__Usual)1);
								if (AScanExact((__Usual)aLogics, (__Usual)Upper(cCheck)) != 0u)
								{
									lReturn = true;
								}
								break;
							}
						}
					}
					else
					{
						// Otherwise only the untrimmed value's first character is checked. "YES"
						// is true through 'Y', but " Y" is not.
						cCheck = SubStr((__Usual)cValue, (__Usual)1, (__Usual)1);
						if (AScanExact((__Usual)aLogics, (__Usual)Upper(cCheck)) != 0u)
						{
							lReturn = true;
						}
					}
				}
			}
			return lReturn;
		}

		/// <summary>
		/// Builds the field list for a join. It takes fields from the current area: all of them
		/// when aNames is empty (aNames is then rebuilt from their names), or else those matching
		/// the trimmed, upper-cased names. It then selects cAlias and adds the named fields found
		/// there. Nothing switches the selection back afterwards.
		/// </summary>
		public static __Array __TargetFields(string cAlias, __Array aNames, ref _JOINLIST pJoinList)
		{
			FuncNameRecord nameRecord = new FuncNameRecord();
			nameRecord.cName = "";
			__Array aStruct;
			__Array aFields;
			__Array aPos = new __Array(new __Usual[0]);
			uint dwI, dwLen, dwNames, dwTargetSel;
			// DBStruct throws when no area is in use, so the current area must be open.
			aStruct = DBStruct();
			aFields = new __Array(new __Usual[0]);

			if (Empty((__Usual)aNames))
			{
				aNames = new __Array(new __Usual[0]);
				dwLen = FCount();
				dwTargetSel = VODBGetSelect();

				for (dwI = 1u; dwI <= dwLen; dwI++)
				{
					nameRecord.cName = (string)aStruct.__GetElement(new int[] { (int)dwI - 1, 0 });
					// aPos stays parallel to aFields: entry k holds the selection and 1-based
					// field position of field k.
					AAdd(aPos, (__Usual)new __Array(new __Usual[] { (__Usual)dwTargetSel, (__Usual)FieldPos(nameRecord.cName) }));
					AAdd(aFields, aStruct.__GetElement((int)dwI - 1));
					AAdd(aNames, (__Usual)nameRecord.cName);
				}
			}
			else
			{
				dwLen = Len(aNames);
				__Array aNoDotNames;
				aNoDotNames = new __Array(new __Usual[0]);

				for (dwI = 1u; dwI <= dwLen; dwI++)
				{
					AAdd(aNoDotNames, (__Usual)AllTrim(Upper((string)aNames.__GetElement((int)dwI - 1))));
				}
				aNames = aNoDotNames;

				// get fields from the current/target area

				dwLen = FCount();
				dwTargetSel = VODBGetSelect();

				for (dwI = 1u; dwI <= dwLen; dwI++)
				{
					nameRecord.cName = (string)aStruct.__GetElement(new int[] { (int)dwI - 1, 0 });
					if (AScan((__Usual)aNames, (__Usual)(Codeblock)new Codeblocks.NameMatchBlock(nameRecord)) != 0u)
					{
						AAdd(aPos, (__Usual)new __Array(new __Usual[] { (__Usual)dwTargetSel, (__Usual)FieldPos(nameRecord.cName) }));
						AAdd(aFields, aStruct.__GetElement((int)dwI - 1));
					}
				}
			}
			// Must come after the current-area pass, because the next DBStruct call now describes
			// the alias area.
			dwTargetSel = Select((__Usual)cAlias);
			aStruct = DBStruct();

			// get fields from alias
			dwLen = Len(aNames);
			for (dwI = 1u; dwI <= dwLen; dwI++)
			{
				// Strips an "alias->" prefix, so only the bare field name is looked up in the
				// alias structure.
				if (InStr("->", (string)aNames.__GetElement((int)dwI - 1)))
				{
					nameRecord.cName = SubStr(aNames.__GetElement((int)dwI - 1), (__Usual)(At(">", (string)aNames.__GetElement((int)dwI - 1)) + 1u));
				}
				else
				{
					nameRecord.cName = (string)aNames.__GetElement((int)dwI - 1);
				}
				dwNames = AScan((__Usual)aStruct, (__Usual)(Codeblock)new Codeblocks.ArrayItemNameBlock(nameRecord));
				if (dwNames != 0u)
				{
					// The alias field is added only if the ArrayElementNameBlock scan finds
					// nothing in aFields.
					if (AScan((__Usual)aFields, (__Usual)(Codeblock)new Codeblocks.ArrayElementNameBlock(nameRecord)) == 0u)
					{
						AAdd(aPos, (__Usual)new __Array(new __Usual[] { (__Usual)dwTargetSel, (__Usual)FieldPos(nameRecord.cName) }));
						AAdd(aFields, aStruct.__GetElement((int)dwNames - 1));
					}
				}
			}
			dwLen = ALen(aFields);
			pJoinList = new _JOINLIST((int)dwLen);
			for (dwI = 1u; dwI <= dwLen; dwI++)
			{
				pJoinList.jfldInfo[(int)dwI - 1].uiSrcSel = (uint)aPos.__GetElement(new int[] { (int)dwI - 1, 0 });
				// FieldPos is 1-based, so subtracting 1 stores a zero-based uiSrcPos.
				pJoinList.jfldInfo[(int)dwI - 1].uiSrcPos = (uint)(aPos.__GetElement(new int[] { (int)dwI - 1, 1 }) - (__Usual)1);
			}
			return aFields;
		}

		public static uint VODBRDDCount()
		{
			return (uint)VODBRDDList().Length;
		}

		[Obsolete("VODBRddCount( nRddType ) is not supported, use VODBRDDCount() instead", true)]
		public static uint VODBRDDCount(uint nRddType)
		{
			return 0u;
		}

		public static bool EOF()
		{
			return VODBEof();
		}

		public static string FTime()
		{
			return FileFinder.FTime();
		}

		/// <summary>
		/// Allocates length plus one byte and copies only the low 8 bits of each character, with no
		/// encoding step. 'A' gives 0x41, and so does U+0141. A null string yields a Psz over a
		/// null pointer.
		/// </summary>
		[CLSCompliant(false)]
		public static unsafe __Psz __String2MemNoEncoding(string s)
		{
			byte* ptrBuff = null;
			int i, iLen;
			if (s != null)
			{
				iLen = s.Length;
				ptrBuff = (byte*)MemAlloc((uint)(iLen + 1));
				for (i = 1; i <= iLen; i++)
				{
					ptrBuff[i - 1] = (byte)(s[i - 1] & 0xFF);
				}
			}
			return new __Psz((IntPtr)ptrBuff);
		}

		/// <summary>
		/// Keeps the text before the last occurrence of cSearch and counts its lines with MemLines.
		/// </summary>
		public static uint RAtLine(string cSearch, string cTarget)
		{
			uint nPos;
			nPos = RAt(cSearch, cTarget);
			cTarget = Left(cTarget, nPos - 1u);
			return MemLines(cTarget);
		}

		/// <summary>
		/// Encodes one uuencode line. The first character is the length (masked to 6 bits) plus 32.
		/// Each 3-byte group becomes four 6-bit values plus 32, with bytes past nLength read as 0.
		/// "Cat" gives '#' followed by '0','V','%','T' (16, 54, 5, 52). The return value is 1 plus
		/// 4 per group, so aChars must be that large.
		/// </summary>
		internal static int UuEncodeBytes(byte[] aBytes, char[] aChars, int nLength)
		{
			int nBytePos;
			uint uiTemp;
			int nCharsPos = 1;
			uiTemp = (uint)((nLength & 0x3f) + 32);
			aChars[nCharsPos - 1] = (char)uiTemp;
			for (nBytePos = 1; nBytePos <= nLength; nBytePos += 3)
			{
				int nByte, nNextByte, nNext2Byte;
				nByte = nBytePos > nLength ? 0 : aBytes[nBytePos - 1];
				nNextByte = nBytePos + 1 > nLength ? 0 : aBytes[nBytePos];
				nNext2Byte = nBytePos + 2 > nLength ? 0 : aBytes[nBytePos + 1];

				uiTemp = (uint)(nByte >> 2);
				nCharsPos = nCharsPos + 1;
				aChars[nCharsPos - 1] = (char)((uiTemp & 0x3f) + 32);

				uiTemp = (uint)((nByte << 4) & 0x30);
				uint uiTemp2;
				uiTemp2 = (uint)(nNextByte >> 4 & 0xf);
				nCharsPos = nCharsPos + 1;
				aChars[nCharsPos - 1] = (char)(((uiTemp | uiTemp2) & 0x3f) + 32);

				uiTemp = (uint)(nNextByte << 2 & 0x3c);
				uiTemp2 = (uint)(nNext2Byte >> 6 & 0x03);
				nCharsPos = nCharsPos + 1;
				aChars[nCharsPos - 1] = (char)(((uiTemp | uiTemp2) & 0x3f) + 32);

				uiTemp = (uint)(nNext2Byte & 0x3f);
				nCharsPos = nCharsPos + 1;
				aChars[nCharsPos - 1] = (char)((uiTemp & 0x3f) + 32);
			}
			return nCharsPos;
		}

		/// <summary>
		/// Takes its arguments by position: array, start, count and order block. Start defaults to
		/// 1, and count defaults to the rest of the array: 10 elements from start 4 gives 7. A
		/// given order block must take exactly two parameters. The array is sorted in place and
		/// returned.
		/// </summary>
		[ClipperCallingConvention(new string[] { "aArray", "startIndex", "nCount", "cbOrder" })]
		public static __Array ASort(params __Usual[] a)
		{
			__Usual aArray = default(__Usual);
			__Usual nStart = default(__Usual);
			__Usual nCount = default(__Usual);
			__Usual cbOrder = default(__Usual);
			if (a != null && a.Length > 0)
			{
				aArray = a[0];
				if (a.Length > 1)
				{
					nStart = a[1];
					if (a.Length > 2)
					{
						nCount = a[2];
						if (a.Length > 3)
						{
							cbOrder = a[3];
						}
					}
				}
			}
			Default(ref nStart, (__Usual)1);
			Default(ref nCount, (__Usual)ALen((__Array)aArray) - nStart + (__Usual)1);
			if (!aArray.IsArray)
			{
				throw Error.ArgumentError("VULCANRTFUNCS.FUNCTIONS:ASORT", "aArray", 1u, new __Array(new __Usual[] { aArray }));
			}
			if (__Usual.__InexactNotEquals(cbOrder, __Usual._NIL) && (!cbOrder.IsCodeBlock || ((Codeblock)cbOrder).PCount() != 2))
			{
				throw Error.ArgumentError("VULCANRTFUNCS.FUNCTIONS:ASORT", "cbOrder", 4u, new __Array(new __Usual[] { cbOrder }));
			}
			EnforceNumeric(ref nStart);
			EnforceNumeric(ref nCount);
			// Without a block, the array's default comparison is used. Otherwise ArraySortComparer
			// wraps the codeblock.
			if (cbOrder == __Usual._NIL)
			{
				((__Array)aArray).Sort((int)nStart, (int)nCount, null);
			}
			else
			{
				((__Array)aArray).Sort((int)nStart, (int)nCount, (System.Collections.IComparer)new ArraySortComparer((Codeblock)cbOrder));
			}
			return (__Array)aArray;
		}

		/// <summary>
		/// Asks the current work area's RDD for its order bag extension. ".NTX" is returned when no
		/// work area comes back.
		/// </summary>
		public static string VODBOrdBagExt()
		{
			string cExt = "";
			RDDBase oRDD;
			oRDD = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBORDBAGEXT");
			if ((object)oRDD != null)
			{
				DBORDERINFO orderInfo = new DBORDERINFO();
				oRDD.OrderInfo(Vulcan.RDD.DBOrderInfo.DBOI_BAGEXT, orderInfo);
				cExt = (string)(object)orderInfo.itmResult;
			}
			else
			{
				cExt = ".NTX";
			}
			return cExt;
		}

		/// <summary>
		/// Delegates entirely to MemInt with the same arguments.
		/// </summary>
		[CLSCompliant(false)]
		public static unsafe int* MemLong(void* ptrBuff, int i, uint dwCount)
		{
			int* pRet;
			pRet = MemInt(ptrBuff, i, dwCount);
			return pRet;
		}

		/// <summary>
		/// Returns one inner array per field. Each inner array's length is the count
		/// VODBFieldInfo(999, 1) returns, and element i holds attribute i of that field. For
		/// example, 3 fields with a count of 4 give a 3x4 array. Each failed query goes through
		/// DoError.
		/// </summary>
		public static __Array DBStruct()
		{
			uint dwI;
			__Usual u = default(__Usual);
			__Array aStruct, aStruct2;
			uint uiCount;

			if (!Used())
			{
				throw Error.VODBError(35u, 1050u, "DBSTRUCT");
			}

			uiCount = FCount();
			aStruct = ArrayNew((__Usual)(int)uiCount);

			if (!VODBFieldInfo(999u, 1u, ref u))
			{
				DoError("DBFIELDINFO");
			}
			uint dwCount = (uint)u;
			for (uint k = 1u; k <= uiCount; k++)
			{
				aStruct2 = ArrayNew((__Usual)(int)dwCount);
				for (dwI = 1u; dwI <= dwCount; dwI++)
				{
					if (!VODBFieldInfo(dwI, k, ref u))
					{
						DoError("DBFIELDINFO");
					}
					aStruct2.__SetElement(u, (int)dwI - 1);
				}
				aStruct.__SetElement((__Usual)aStruct2, (int)k - 1);
			}
			return aStruct;
		}

		[Obsolete("'_VOLoadLibrary()' is not supported, use VulcanLoadLibrary() instead.", true)]
		public static unsafe void* _VOLoadLibrary(string libPath)
		{
			return null;
		}

		/// <summary>
		/// Passes the inverse of SetAnsi() as _FReadText's last flag.
		/// </summary>
		public static unsafe uint FReadText(void* pHandle, ref string refC, uint dwCount)
		{
			return _FReadText(pHandle, ref refC, dwCount, !SetAnsi());
		}

		/// <summary>
		/// The record id is optional. If the unlock fails, DoError's result becomes the return
		/// value.
		/// </summary>
		[ClipperCallingConvention(new string[] { "uRecID" })]
		public static bool DBRUnlock(params __Usual[] a)
		{
			__Usual uRecID = default(__Usual);
			if (a != null && a.Length > 0)
			{
				uRecID = a[0];
			}
			bool lReturn = VODBUnlock(uRecID);
			if (!lReturn)
			{
				lReturn = (bool)DoError("DBRUNLOCK");
			}
			return lReturn;
		}

		/// <summary>
		/// An unknown class name gives false without checking the method.
		/// </summary>
		public static bool IsMethodClass(string c, string cName)
		{
			Type t = __FindClass(c);
			if ((object)t != null)
			{
				return __IsMethodHelper(t, cName);
			}
			return false;
		}

		/// <summary>
		/// Same as the bitmap display call, with stretching turned on.
		/// </summary>
		public static unsafe bool StretchBitmap(void* hWnd, string cFileName, string cTitle)
		{
			return DisplayBitmap(hWnd, cFileName, cTitle, true);
		}

		public static Type SetMacroCompiler(Type newType)
		{
			Type oldType;
			oldType = State.MacroCompilerClass;
			State.MacroCompilerClass = newType;
			return oldType;
		}

		/// <summary>
		/// A NIL array comes back as NIL, and any other non-array raises an argument error. The
		/// start defaults to 1, and a start past the length raises a bound error. Example: 10
		/// elements, start 3, count 4 gives an end of min(10, 6), so elements 3 to 6 are filled.
		/// </summary>
		[ClipperCallingConvention(new string[] { "a", "fill", "start", "stop" })]
		public static __Array AFill(params __Usual[] a)
		{
			__Usual aArray = default(__Usual);
			__Usual uFill = default(__Usual);
			__Usual nStart = default(__Usual);
			__Usual nCount = default(__Usual);
			if (a != null && a.Length > 0)
			{
				aArray = a[0];
				if (a.Length > 1)
				{
					uFill = a[1];
					if (a.Length > 2)
					{
						nStart = a[2];
						if (a.Length > 3)
						{
							nCount = a[3];
						}
					}
				}
			}
			if (aArray == __Usual._NIL)
			{
				return (__Array)aArray;
			}
			if (!IsArray(aArray))
			{
				throw Error.ArgumentError("AFill", "array", 1u, new __Array(new __Usual[] { aArray }));
			}
			__Array arr;
			uint nStartPos;
			uint nEnd;
			uint i;
			nEnd = ALen((__Array)aArray);
			arr = (__Array)aArray;

			nStartPos = 1u;                          // default
			// Re-reads the length from the array object itself.
			nEnd = (uint)arr.Length;                 // may have changed
			if (nEnd != 0u)
			{
				// determine where to start
				if (IsNumeric(nStart))
				{
					nStartPos = (uint)nStart;
					if (nStartPos > nEnd)            // illegal value ?
					{
						throw Error.BoundError("AFill", "start", 3u, new __Array(new __Usual[] { nStart }));
					}
				}

				// find out if we only need to fill part of the array
				if (IsNumeric(nCount))
				{
					uint nFillElements = (uint)nCount;
					// A count of 0 sets the end to the larger of 1 and start minus 1. With start 3
					// that end is 2, so the downward loop sets nothing.
					if (nFillElements != 0u)
					{
						nEnd = Math.Min(nEnd, nStartPos + nFillElements - 1u);
					}
					else
					{
						nEnd = Math.Max(1u, nStartPos + nFillElements - 1u);
					}
				}
				// When start equals end, the downward branch fills that single element.
				if (nStartPos < nEnd)                // forward iteration
				{
					for (i = nStartPos; i <= nEnd; i++)
					{
						((__Array)aArray).__SetElement(uFill, (int)i - 1);
					}
				}
				else                                 // downward iteration
				{
					for (i = nEnd; i >= nStartPos; i--)
					{
						((__Array)aArray).__SetElement(uFill, (int)i - 1);
					}
				}
			}

			return (__Array)aArray;
		}

		/// <summary>
		/// The first argument is cast to bool and passed to VODBSetFound.
		/// </summary>
		[ClipperCallingConvention(new string[] { "lFnd" })]
		public static bool DBSetFound(params __Usual[] a)
		{
			__Usual lSetFnd = default(__Usual);
			if (a != null && a.Length > 0)
			{
				lSetFnd = a[0];
			}
			return VODBSetFound((bool)lSetFnd);
		}

		/// <summary>
		/// Tests only the first character. A null or empty string gives false.
		/// </summary>
		public static bool IsSpace(string c)
		{
			if (!string.IsNullOrEmpty(c))
			{
				return char.IsWhiteSpace(c, 0);
			}
			return false;
		}

		/// <summary>
		/// A Psz equal to a null-pointer Psz gives false. Otherwise its first byte is tested.
		/// </summary>
		public static bool IsSpace(__Psz c)
		{
			if (c != new __Psz((string)null))
			{
				return char.IsWhiteSpace((char)c[0u]);
			}
			return false;
		}

		/// <summary>
		/// Defaults to VO-compatible syntax, as Evaluate does.
		/// </summary>
		public static Codeblock MCompile(string macroExpression)
		{
			return MCompile(macroExpression, true);
		}
	}
}
