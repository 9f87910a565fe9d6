using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security;
using Vulcan;
using Vulcan.RDD;
using Vulcan.Runtime;

namespace VulcanRTFuncs
{
	public sealed partial class Functions
	{
		public static __Usual Mod(__Usual n, __Usual nBase)
		{
			__Usual uValue;

			if (nBase == 0)
			{
				uValue = n;
			}
			else
			{
				uValue = n % nBase;
				if (uValue * nBase < 0)
				{
					uValue += nBase;
				}
			}
			return uValue;
		}

		public static bool File(string cFileSpec)
		{
			bool lReturn;
			string cPath;
			string[] aFiles;
			string[] aEntries;
			int nEntries;
			int nI;

			State.FPathName = "";

			if (cFileSpec.IndexOfAny(new char[] { '*', '?' }) == -1)
			{
				lReturn = System.IO.File.Exists(cFileSpec);
				if (!lReturn && !System.IO.Path.IsPathRooted(cFileSpec))
				{
					// try in default directory
					if (!String.IsNullOrEmpty(State.Default))
					{
						cPath = System.IO.Path.Combine(State.Default, cFileSpec);
						State.FPathName = cPath;
						lReturn = System.IO.File.Exists(cPath);
						if (lReturn)
						{
							State.FPathName = System.IO.Path.GetFullPath(cPath);
						}
					}
					if (!lReturn)
					{
						// try on path
						aEntries = State.PathArray;
						nEntries = aEntries.Length;
						if (nEntries == 0)
						{
							cPath = System.Environment.GetEnvironmentVariable("PATH");
							cPath = cPath.Replace("\"", "");
							if (cPath != null)
							{
								aEntries = cPath.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
								nEntries = aEntries.Length;
							}
						}
						if (nEntries > 0 && State.FPathName == "")
						{
							State.FPathName = System.IO.Path.Combine(aEntries[0], cFileSpec);
						}
						for (nI = 1; nI <= nEntries; nI++)
						{
							cPath = System.IO.Path.Combine(aEntries[nI - 1], cFileSpec);
							lReturn = System.IO.File.Exists(cPath);
							if (lReturn)
							{
								State.FPathName = System.IO.Path.GetFullPath(cPath);
								break;
							}
						}
					}
				}
				else
				{
					// use path given
					State.FPathName = System.IO.Path.GetFullPath(cFileSpec);
				}
			}
			else if (System.IO.Path.IsPathRooted(cFileSpec))
			{
				aFiles = System.IO.Directory.GetFiles(System.IO.Path.GetDirectoryName(cFileSpec), System.IO.Path.GetFileName(cFileSpec));
				lReturn = aFiles.Length > 0;
				if (lReturn)
				{
					State.FPathName = aFiles[0];
				}
				else
				{
					State.FPathName = cFileSpec;
				}
			}
			else
			{
				// check in current directory
				cPath = System.IO.Path.Combine(System.Environment.CurrentDirectory, cFileSpec);
				aFiles = System.IO.Directory.GetFiles(System.IO.Path.GetDirectoryName(cPath), System.IO.Path.GetFileName(cPath));
				lReturn = aFiles.Length > 0;
				if (lReturn)
				{
					State.FPathName = aFiles[0];
				}
				else
				{
					State.FPathName = cPath;
				}
				// default directory
				if (!lReturn && !String.IsNullOrEmpty(State.Default))
				{
					cPath = System.IO.Path.Combine(State.Default, cFileSpec);
					aFiles = System.IO.Directory.GetFiles(System.IO.Path.GetDirectoryName(cPath), System.IO.Path.GetFileName(cPath));
					lReturn = aFiles.Length > 0;
					if (lReturn)
					{
						State.FPathName = aFiles[0];
					}
				}
				if (!lReturn)
				{
					// check every directory from path
					aEntries = State.PathArray;
					nEntries = aEntries.Length;
					if (nEntries == 0)
					{
						cPath = System.Environment.GetEnvironmentVariable("PATH");
						cPath = cPath.Replace("\"", "");
						if (cPath != null)
						{
							aEntries = cPath.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
							nEntries = aEntries.Length;
						}
					}
					if (nEntries > 0 && State.FPathName == "")
					{
						State.FPathName = System.IO.Path.Combine(aEntries[0], cFileSpec);
					}
					for (nI = 1; nI <= nEntries; nI++)
					{
						cPath = System.IO.Path.Combine(aEntries[nI - 1], cFileSpec);
						aFiles = System.IO.Directory.GetFiles(System.IO.Path.GetDirectoryName(cPath), System.IO.Path.GetFileName(cPath));
						lReturn = aFiles.Length > 0;
						if (lReturn)
						{
							State.FPathName = aFiles[0];
							break;
						}
					}
				}
			}
			return lReturn;
		}

		public static string SEval(string cString, Codeblock cbBlock)
		{
			//	cString	Input String	The string to be evaluated. 
			//	cbBlock	Evaluation block	The code block to be evaluated. 

			//	Evaluates each character in cString using cbBlock.
			if (cString == null)
			{
				throw Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:SEVAL", nameof(cString), 1u);
			}
			if (cbBlock == null)
			{
				throw Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:SEVAL", nameof(cbBlock), 2u);
			}

			return _SEvalHelper(cString, cbBlock, 1, cString.Length);
		}

		public static string SEval(string cString, Codeblock cbBlock, int nStart)
		{
			//cString	Input String	The string to be evaluated 
			//cbBlock	Evaluation block	The code block to be evaluated 
			//nStart	Starting position	The position in cString at which to start evaluation 

			if (cString == null)
			{
				throw Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:SEVAL", nameof(cString), 1u);
			}
			if (cbBlock == null)
			{
				throw Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:SEVAL", nameof(cbBlock), 2u);
			}

			return _SEvalHelper(cString, cbBlock, nStart, cString.Length);
		}

		public static string SEval(string cString, Codeblock cbBlock, __Usual nStart, __Usual nCount)
		{
			//cString	Input String	The string to be evaluated 
			//cbBlock	Evaluation block	The code block to be evaluated 
			//nStart	Starting position	The position in cString at which to start evaluation 
			//nCount	Count	  The number of characters to evaluate 
			if (cString == null)
			{
				throw Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:SEVAL", nameof(cString), 1u);
			}
			if (cbBlock == null)
			{
				throw Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:SEVAL", nameof(cbBlock), 2u);
			}
			int nNewStart = 0, nNewCount = 0;
			_xEvalCheckArgs(cString.Length, nStart, nCount, ref nNewStart, ref nNewCount);
			return _SEvalHelper(cString, cbBlock, nNewStart, nNewCount);
		}

		public static string SEval(string cString, Codeblock cbBlock, int nStart, int nCount)
		{
			//cString	Input String	The string to be evaluated 
			//cbBlock	Evaluation block	The code block to be evaluated 
			//nStart	Starting position	The position in cString at which to start evaluation 
			//nCount	Count	  The number of characters to evaluate 
			return _SEvalHelper(cString, cbBlock, nStart, nCount);
		}

		[Obsolete("SEvalA is not supported - strings in .NET are immutable", true)]
		public static string SEvalA(string cString, Codeblock cbBlock)
		{
			string xRet = "";
			return xRet;
		}

		[Obsolete("SEvalA is not supported - strings in .NET are immutable", true)]
		public static string SEvalA(string cString, Codeblock cbBlock, int nStart)
		{
			string xRet = "";
			return xRet;
		}

		[Obsolete("SEvalA is not supported - strings in .NET are immutable", true)]
		public static string SEvalA(string cString, Codeblock cbBlock, __Usual nStart, __Usual nCount)
		{
			string xRet = "";
			return xRet;
		}

		[Obsolete("SEvalA is not supported - strings in .NET are immutable", true)]
		public static string SEvalA(string cString, Codeblock cbBlock, int nStart, int nCount)
		{
			string xRet = "";
			return xRet;
		}

		public static bool DBCloseAll()
		{
			VODBCloseAll();
			return false;
		}

		public static ushort SwapWord(ushort w)
		{
			return (ushort)((w << 8) | (w >> 8));
		}

		public static bool VODBOrdCreate(string cBagName, __Usual uOrder, string cExpr, __Usual uCobExpr, bool lUnique, DBORDERCONDINFO ordCondInfo)
		{
			bool lOk = false;
			RDDBase oRdd;
			oRdd = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBORDCREATE");
			if (oRdd != null)
			{
				DBORDERCREATEINFO oInfo;
				oInfo = new DBORDERCREATEINFO();
				oInfo.fUnique = lUnique;
				if (!String.IsNullOrEmpty(cBagName))
				{
					oInfo.abBagName = cBagName;
				}
				oInfo.itmCobExpr = (Codeblock)uCobExpr;
				if (!String.IsNullOrEmpty(cExpr))
				{
					oInfo.abExpr = cExpr;
				}
				oInfo.itmOrder = __Usual.ToObject(uOrder);
				oInfo.lpdbOrdCondInfo = ordCondInfo;
				lock (oRdd)
				{
					if (ordCondInfo != null)
					{
						lOk = oRdd.OrderCondition(ordCondInfo);
					}
					else
					{
						lOk = true;
					}
					if (lOk)
					{
						lOk = oRdd.OrderCreate(oInfo);
					}
				}
			}
			return lOk;
		}

		//================================================================================
		// INTERNAL FUNCTIONS
		// They are used internally by VRT, but might be useful in client
		// applications.
		//================================================================================

		internal static string _SEvalHelper(string cString, Codeblock cbBlock, int nStart, int nCount)
		{
			string cResult;
			int nLen;
			int nCurPos;
			int i;
			cResult = "";
			nLen = cString.Length;

			// If Start is zero, .. a runtime error is thrown.
			if (nStart == 0)
			{
				throw Error.ArgumentError("VULCANRTFUNCS.FUNCTIONS:_SEVALHELPER", nameof(nStart), 3u, SR.GetString("ArgCannotBeZero"), new __Array(new __Usual[] { nStart }));
			}
			// If nCount is zero, .. no evaluation is done.
			if (nCount != 0)
			{
				if (nStart < 0)
				{
					// If the Start is negative, then the position in cString at which evaluation	is to start is StrInx	plus Position	plus 1 (for example, if Position	is -1, the last character in cString	is used as the starting position). If this or the nCount parameter results in a illegal position, evaluation stops at that point. 
					nStart = nLen + 1 + nStart;
				}

				if (nCount > 0)
				{
					// If nCount is greater than zero, evaluation	starts at the character specified by nStart	and proceeds toward the end of the string for nCount	characters or until the end of the string is reached, whichever comes first.
					nCurPos = Math.Min(nStart + (nCount - 1), nLen);
					for (i = nStart; i <= nCurPos; i++)
					{
						Eval(cbBlock, new __Usual[] { new __Usual((object)cString[i - 1]), i });
						cResult += cString[i - 1].ToString();
					}
				}
				else
				{
					// If the nCount parameter is negative, evaluation	starts at the character specified by nStart	moving backward in the string for nCount	characters or until the beginning of cString	is reached, whichever comes first.
					nCurPos = Math.Max(1, nStart + nCount + 1);

					for (i = nStart; i >= nCurPos; i--)
					{
						Eval(cbBlock, new __Usual[] { new __Usual((object)cString[i - 1]), i });
						cResult += cString[i - 1].ToString();
					}
				}
			}
			return cString;
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper.DPA", "DPA0002: Excessive memory allocations in LOH", MessageId = "System.Void*")]
		public static unsafe string FGets(void* pHandle)
		{
			return FReadLine(pHandle);
		}

		public static unsafe string FGets(void* pHandle, uint dwCount)
		{
			return FReadLine(pHandle, dwCount);
		}

		public static bool SetAMPM()
		{
			return State.AmPm;
		}

		public static bool SetAMPM(bool l)
		{
			bool lOld = State.AmPm;
			State.AmPm = l;
			return lOld;
		}

		[Obsolete("DynToOldSpace() is not supported", true)]
		public static __Usual DynToOldSpace(__Usual u)
		{
			return __Usual._NIL;
		}

		public static string TString(__Usual nSeconds)
		{
			string retVal = null;
			if (nSeconds.IsNil)
			{
				retVal = TString(0);
			}
			else if (nSeconds.IsFloat)
			{
				retVal = TString((__VOFloat)nSeconds);
			}
			else if (nSeconds.IsInteger)
			{
				retVal = TString((uint)nSeconds);
			}
			else
			{
				retVal = "";
			}
			return retVal;
		}

		public static string TString(__VOFloat nSeconds)
		{
			return TString((uint)Math.Round((double)nSeconds, MidpointRounding.ToEven));
		}

		public static string TString(int nSeconds)
		{
			return TString((uint)nSeconds);
		}

		public static string TString(uint seconds)
		{
			seconds %= 24 * 60 * 60;

			uint hours, minutes;
			hours = seconds / (60 * 60);
			seconds %= (60 * 60);
			minutes = seconds / 60;
			seconds %= 60;
			return _TimeString((int)hours, (int)minutes, (int)seconds, SetAMPM(), GetAMExt(), GetPMExt());
		}

		[DebuggerStepThrough]
		[Obsolete("__GetFParam__ is for internal use only, use _GetFParam()", false)]
		public static __Usual __GetFParam__(uint argnum, __Usual[] args)
		{
			if (argnum == 0)
			{
				throw new Error();
			}
			return (args != null && argnum <= (uint)args.Length) ? args[argnum - 1] : __Usual._NIL;
		}

		public static bool __StringEquals(string l, string r)
		{
			if (State.Exact)		// if set to true we return if the strings are equal
			{
				return l == r;
			}
			else if ((l != null) && (r != null))
			{
				int nLenStr2 = r.Length;
				if (nLenStr2 == 0)
				{
					// Empty strings are always considered equal if /58 is off (nExactFlag = 0).	
					// Since strings are not zero terminated we check if the length is 0 this way
					return true;
				}
				else if (nLenStr2 <= l.Length)
				{
					return (string.Compare(l, 0, r, 0, nLenStr2, StringComparison.Ordinal)) == 0;
				}
			}
			else if ((l == null) && (r == null))
			{
				return true;
			}
			return false;
		}

		public static bool __StringNotEquals(string l, string r)
		{
			if (State.Exact)		// if set to true we return if the strings are equal
			{
				return l != r;
			}
			else if ((l != null) && (r != null))
			{
				int nLenStr2 = r.Length;
				if (nLenStr2 == 0)
				{
					// Empty strings are always considered equal if /58 is off (nExactFlag = 0).	
					// Since strings are not zero terminated we check if the length is 0 this way
					return false;
				}
				else if (nLenStr2 <= l.Length)
				{
					return (string.Compare(l, 0, r, 0, nLenStr2, StringComparison.Ordinal)) != 0;
				}
				return true;
			}
			else if ((l == null) && (r == null))
			{
				return false;
			}
			return true;
		}

		public static int __StringCompare(string l, string r)
		{
			int nRet;
			if (l == null)
			{
				if (r == null)
				{
					nRet = 0;
				}
				else
				{
					nRet = -1;
				}
				return nRet;
			}
			else if (r == null)
			{
				return 1;
			} // if we get here then both l and r are not null
			if (!State.Exact) // If exact then compare the full strings and do not right pad the shortest string with spaces
			{
				int nLenStr2 = r.Length;
				if (nLenStr2 == 0)
				{
					// check for both strings empty
					// Since strings are not zero terminated we check it this way
					// Empty strings are always considered equal because Exact is OFF
					return 0;
				}
				else if (nLenStr2 <= l.Length)
				{
					if (string.Compare(l, 0, r, 0, nLenStr2, StringComparison.Ordinal) == 0)
					{
						// both strings are equal for the length of r so they are "equal" when exact is false
						return 0;
					}
				}
			}
			byte[] l1 = System.Text.Encoding.Default.GetBytes(l);
			byte[] l2 = System.Text.Encoding.Default.GetBytes(r);
			nRet = State.StringCompare(l1, l2, (uint)Math.Min(l1.Length, l2.Length));
			if (nRet == 0 && l1.Length != l2.Length)
			{
				// If the common part is equal but the lengths differ, the longest string is the greater one
				nRet = l1.Length > l2.Length ? 1 : -1;
			}
			return nRet;
		}

		internal static string StripPictureMask(string cValue, string cSayPicture, bool lNullable)
		{
			// Return the characters of cValue that match the template characters
			// of an R picture; empty nullable values stay empty
			bool lRemoveLiterals = false;
			string cFunctions = "";
			string cNumeric = "";
			int nPos;
			uint i;
			uint nValuePos;
			uint nOffSet;
			uint nLenValue;
			uint nLenPicture;
			string cRet = "";

			nLenValue = Len(cValue);
			nLenPicture = Len(cSayPicture);
			nOffSet = 1;

			if (SubStr(new __Usual[] { cSayPicture, 1, 1 }) == "@")
			{
				// If there is a space in the say picture, the characters between
				// the "@" and the space are the significant say picture characters.
				nPos = (int)At(" ", cSayPicture) - 2;
				nOffSet = (uint)(nPos + 3);
				if (nPos < 0)
				{
					nPos = (int)Len(cSayPicture) - 1;
				}
				cFunctions = Upper(SubStr(new __Usual[] { cSayPicture, 2, nPos }));
				if (InStr("R", cFunctions))
				{
					lRemoveLiterals = true;
				}
			}

			if (lRemoveLiterals)
			{
				// Named or unnamed picture clause, fixed R template character
				nValuePos = 0;
				for (i = nOffSet; i <= nLenPicture; i++)
				{
					nValuePos++;

					if (nValuePos > nLenValue)
					{
						break;
					}

					if (!InStr(SubStr(new __Usual[] { cSayPicture, i, 1 }), "ANX9#YL!"))
					{
						continue;
					}

					cNumeric += SubStr(new __Usual[] { cValue, nValuePos, 1 });
				}

				// Remainder of cValue is appended to cNumeric
				if (nValuePos < nLenValue)
				{
					cNumeric += SubStr(new __Usual[] { cValue, nValuePos + 1, nLenValue - nValuePos });
				}
			}
			else
			{
				cNumeric = cValue;
			}

			if (Empty(cNumeric) && lNullable)
			{
				cRet = "";
			}
			else
			{
				cRet = cNumeric;
			}

			return cRet;
		}

		internal static __Usual ParsePictureNumber(string cValue, string cSayPicture, bool lNullable)
		{
			// Return the float value in cValue (optionally formatted)
			List<IntPtr> aPsz = new List<IntPtr>();
			try
			{
				string cFunctions = "";
				string cCheckChar = "";
				string cRemainder = "";
				string cSep = "";
				string cNumeric = "";
				string cDefault = "";
				string cDateFormat = "";
				string cDateString = "";

				bool lNegative = false;
				bool lDecimalSep = false;

				uint nMinus;
				uint nLenValue;
				uint nDecLen;
				uint dwIndex;
				uint nOffSet;
				uint nStart;
				uint nSepPos;
				uint nDotPos;

				__Usual xRet = __Usual._NIL;

				cDefault = cSayPicture;
				cNumeric = AllTrim(cValue);
				nLenValue = Len(cNumeric);

				if (SubStr(new __Usual[] { cSayPicture, 1, 1 }) == "@")			// Named or unnamed picture clause
				{
					int nPos = (int)At(" ", cSayPicture) - 2;
					if (nPos < 0)
					{
						nPos = (int)Len(cSayPicture) - 1;
					}
					cDefault = AllTrim(SubStr(new __Usual[] { cSayPicture, nPos + 2 }));
					cFunctions = Upper(SubStr(new __Usual[] { cSayPicture, 2, nPos }));

					if (InStr("X", cFunctions) && SubStr(new __Usual[] { cNumeric, nLenValue - 1, 2 }) == "DB")
					{
						lNegative = true;
						cNumeric = AllTrim(SubStr(new __Usual[] { cNumeric, 1, nLenValue - 2 }));
						nLenValue = Len(cNumeric);
					}
					if ((InStr(")", cFunctions) || InStr("(", cFunctions)) &&
						SubStr(new __Usual[] { cNumeric, 1, 1 }) == "(" && SubStr(new __Usual[] { cNumeric, nLenValue, 1 }) == ")")
					{
						lNegative = true;
						cNumeric = AllTrim(SubStr(new __Usual[] { cNumeric, 2, Len(cNumeric) - 2 }));
						nLenValue = Len(cNumeric);
					}
					else if (InStr("C", cFunctions) && SubStr(new __Usual[] { cNumeric, nLenValue - 1, 2 }) == "CR")
					{
						cNumeric = AllTrim(SubStr(new __Usual[] { cNumeric, 1, nLenValue - 2 }));
						nLenValue = Len(cNumeric);
					}

					if (InStr("D", cFunctions))
					{
						// Date: take month, day and year in the order of the date format
						uint[,] aDate = new uint[3, 2];
						cDateFormat = GetDateFormat();
						aDate[0, 0] = At("MM", cDateFormat);
						aDate[0, 1] = 2;
						aDate[1, 0] = At("DD", cDateFormat);
						aDate[1, 1] = 2;
						if (InStr("YYYY", cDateFormat))
						{
							aDate[2, 0] = At("YYYY", cDateFormat);
							aDate[2, 1] = 4;
						}
						else
						{
							aDate[2, 0] = At("YY", cDateFormat);
							aDate[2, 1] = 2;
						}
						for (dwIndex = 1; dwIndex <= 2; dwIndex++)
						{
							for (int nPart = 0; nPart < 2; nPart++)
							{
								if (aDate[nPart, 0] > aDate[nPart + 1, 0])
								{
									uint nTmpPos = aDate[nPart + 1, 0];
									uint nTmpLen = aDate[nPart + 1, 1];
									aDate[nPart + 1, 0] = aDate[nPart, 0];
									aDate[nPart + 1, 1] = aDate[nPart, 1];
									aDate[nPart, 0] = nTmpPos;
									aDate[nPart, 1] = nTmpLen;
								}
							}
						}
						for (int nPart = 0; nPart < 3; nPart++)
						{
							cDateString += SubStr(new __Usual[] { cValue, aDate[nPart, 0], aDate[nPart, 1] });
						}
						return Val(cDateString);
					}
				}

				// Negative?
				nMinus = Occurs("-", cNumeric);
				if (nMinus != 0 && nMinus > Occurs("-", cDefault))
				{
					lNegative = true;
				}

				if (cDefault == "")
				{
					// If cDefault == "" return value
					xRet = Abs(Val(cNumeric));
				}
				else
				{
					cSep = Chr(SetDecimalSep());
					nDecLen = Len(cDefault);
					nSepPos = At(cSep, cNumeric);

					if (nSepPos == 0)
					{
						nSepPos = nLenValue + 1;
					}

					nDotPos = At(".", cDefault);
					if (nDotPos == 0)
					{
						nDotPos = nDecLen + 1;
					}

					if (nSepPos > nDotPos)
					{
						nOffSet = nSepPos - nDotPos;
						nStart = 1;
					}
					else
					{
						nStart = nDotPos - nSepPos + 1;
						nOffSet = 0;
					}

					for (dwIndex = nStart; dwIndex <= nDecLen; dwIndex++)
					{
						nOffSet++;
						if (nOffSet > nLenValue)
						{
							break;
						}

						cCheckChar = SubStr(new __Usual[] { cNumeric, nOffSet, 1 });

						if (cCheckChar == cSep && !lDecimalSep)
						{
							if (Empty(cRemainder) && lNullable)
							{
								xRet = __Usual._NIL;
							}
							else
							{
								xRet = Val(cRemainder);
							}

							cRemainder = "";
							lDecimalSep = true;
						}
						if (InStr(SubStr(new __Usual[] { cDefault, dwIndex, 1 }), "9#$*"))
						{
							if (IsDigit(new __Psz(Vulcan.Internal.CompilerServices.String2Psz(cCheckChar, aPsz))))
							{
								cRemainder += cCheckChar;
							}
							else if (cCheckChar == "-")
							{
								lNegative = true;
							}
						}
					}

					if (nOffSet < nLenValue)
					{
						cRemainder += SubStr(new __Usual[] { cNumeric, nOffSet + 1, nLenValue - nOffSet });
					}

					if (lDecimalSep)
					{
						nDecLen = Len(cRemainder);
						if (nDecLen != 0)
						{
							uint dwOld;
							dwOld = SetDecimal(nDecLen);

							if (!(Empty(cRemainder) && lNullable))
							{
								xRet += Val(cRemainder) / (__Usual)Math.Pow(10, nDecLen);
							}
							SetDecimal(dwOld);
						}
					}
					else
					{
						if (Empty(cRemainder) && lNullable)
						{
							xRet = __Usual._NIL;
						}
						else
						{
							xRet = Val(cRemainder);
						}
					}
				}

				if (lNegative)
				{
					xRet = -xRet;
				}

				return xRet;
			}
			finally
			{
				Vulcan.Internal.CompilerServices.String2PszRelease(aPsz);
			}
		}

		public static __Usual Ceil(__Usual nValue)
		{
			__Usual uiRet;
			if (nValue.IsInteger)
			{
				uiRet = nValue;
			}
			else if (nValue.IsFloat)
			{
				double dValue = (double)nValue;
				dValue = Math.Ceiling(dValue);
				if ((dValue <= int.MaxValue) && (dValue >= int.MinValue))
				{
					uiRet = Convert.ToInt32(dValue);
				}
				else
				{
					uiRet = (__Usual)dValue;
				}
			}
			else
			{
				throw Error.ArgumentError("VULCANRTFUNCS.FUNCTIONS:CEIL", nameof(nValue), 1u, SR.GetString("ArgNotNumeric"), new __Array(new __Usual[] { nValue }));
			}
			return uiRet;
		}

		[SuppressUnmanagedCodeSecurity]
		public static unsafe bool FClose(void* p)
		{
			return CloseHandle((IntPtr)p);
		}

		public static string _AsString(__Usual u)
		{
			return AsString(u);
		}

		public static unsafe uint _NGet(__Psz p, uint dwOffset)
		{
			uint dwRet = 0;
			if (p != new __Psz((string)null))
			{
				dwRet = ((byte*)p)[dwOffset];
			}
			return dwRet;
		}

		public static uint AtCLine(string cSearch, string cTarget)
		{
			return AtLine(cSearch.ToUpper(), cTarget.ToUpper());
		}

		public static string __Str(__Usual nNumber)
		{
			bool lNewValue = false;
			uint dwOldDec = 0;
			string cString = "";
			if (SetDecimalSep() != (uint)'.')
			{
				lNewValue = true;
				dwOldDec = SetDecimalSep('.');
			}
			cString = Str(new __Usual[] { nNumber });

			if (lNewValue)
			{
				SetDecimalSep(dwOldDec);
			}
			return cString;
		}

		public static string __Str(__Usual nNumber, __Usual nLength)
		{
			bool lNewValue = false;
			uint dwOldDec = 0;
			string cString = "";
			if (SetDecimalSep() != (uint)'.')
			{
				lNewValue = true;
				dwOldDec = SetDecimalSep('.');
			}
			cString = Str(new __Usual[] { nNumber, nLength });

			if (lNewValue)
			{
				SetDecimalSep(dwOldDec);
			}
			return cString;
		}

		public static string __Str(__Usual nNumber, __Usual nLength, __Usual nDecimals)
		{
			bool lNewValue = false;
			uint dwOldDec = 0;
			string cString = "";
			if (SetDecimalSep() != (uint)'.')
			{
				lNewValue = true;
				dwOldDec = SetDecimalSep('.');
			}
			cString = Str(new __Usual[] { nNumber, nLength, nDecimals });

			if (lNewValue)
			{
				SetDecimalSep(dwOldDec);
			}
			return cString;
		}

		public static string __Str3(__VOFloat nNumber, uint nLength, uint nDecimals)
		{
			bool lNewValue = false;
			uint dwOldDec = 0;
			string cString = "";
			if (SetDecimalSep() != (uint)'.')
			{
				lNewValue = true;
				dwOldDec = SetDecimalSep('.');
			}
			cString = Str3(nNumber, nLength, nDecimals);

			if (lNewValue)
			{
				SetDecimalSep(dwOldDec);
			}
			return cString;
		}
	}
}
