/*
 * Reads an RTF document from a string or a database field into a native buffer and walks it byte
 * by byte. Braces push and pop group state, and backslashes start keywords that are looked up in
 * the shared aRTFSym table and sent to property, character, destination or special handlers. Plain
 * bytes and hex-encoded bytes go to DispatchChar. Parser state lives in unmanaged structs reached
 * through the pointer fields, while ptrRTFChar and nRTFChar serve as the input cursor. A load
 * calls Destroy, sets ptrRTFStart and nRTFSize, and runs Parse; the object is marked valid only
 * when Parse returns SUCCESS, and until then the properties return -1 or null.
 */
#pragma warning disable 1591

namespace CalvaVex.ReportPro3
{
	using global::System;
	using global::System.Collections.Generic;
	using global::System.Runtime.InteropServices;

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public partial class RTF
	{
		#region Constants
		/// <summary>
		/// Status codes returned by the parse methods; callers stop at any value other than
		/// SUCCESS.
		/// </summary>
		private const int SUCCESS = 0;
		private const int ERR_HEXNONHEX = 4;
		private const int ERR_UNKNOWNKEY = 5;
		private const int ERR_PROCESSKEY = 5;
		private const int ERR_PARSEERROR = 6;
		private const int ERR_ENDOFFILE = 7;

		/// <summary>
		/// Number of aRTFSym entries searched by TranslateKeyword, where index i maps to array slot
		/// i - 1.
		/// </summary>
		private const int COUNT_KEYWORDS = 74;

		/// <summary>
		/// Destination value for a skipped group; while it is set, ParseSpecialKeyword ignores
		/// everything except bin data.
		/// </summary>
		private const int SECT_SKIP = 3;

		/// <summary>
		/// Values of RTFState.nRTFState, which decide how Parse treats each input byte.
		/// </summary>
		private const int RTF_TEXT_CHAR = 1;
		private const int RTF_SKIP_BIN = 2;
		private const int RTF_HEX_CHAR = 3;

		/// <summary>
		/// Action codes stored in aRTFSym entries; TranslateKeyword uses them to pick the handler.
		/// </summary>
		private const uint ACTION_CHAR = 1;
		private const uint ACTION_DESTINATION = 2;
		private const uint ACTION_PROPERTY = 3;
		private const uint ACTION_SPECIAL = 4;

		/// <summary>
		/// Index values handled by ParseSpecialKeyword.
		/// </summary>
		private const int DEST_BINDATA = 1;
		private const int SETREDVALUE = 2;
		private const int SETGREENVALUE = 3;
		private const int SETBLUEVALUE = 4;
		private const int DEFAULTFONT = 5;
		private const int DEFAULTTAB = 6;
		private const int HEXCHAR = 7;
		private const int IGNORABLE = 8;

		private const uint GMEM_MOVEABLE = 0x0002;
		private const uint GMEM_NODISCARD = 0x0020;
		#endregion

		#region Fields
		protected bool lIsValid = false;
		protected int nError;
		/// <summary>
		/// Start of the input copy and its cursor; every method here moves ptrRTFChar and nRTFChar
		/// together.
		/// </summary>
		protected unsafe byte* ptrRTFStart;
		protected unsafe byte* ptrRTFChar;
		protected int nRTFSize;
		protected int nRTFChar;
		protected int nGroup;
		/// <summary>
		/// Set by the IGNORABLE special keyword and cleared by the next TranslateKeyword call; if
		/// that next keyword is unknown, the destination becomes SECT_SKIP.
		/// </summary>
		protected bool lSkipDestIfUnk;
		/// <summary>
		/// Byte count taken from the parameter of the bin-data keyword.
		/// </summary>
		protected int cbBin;
		protected unsafe void* ptrRTFState;
		protected unsafe void* ptrCharProp;
		protected uint nChrStamp;
		protected unsafe void* ptrParaProp;
		protected unsafe void* ptrSectProp;
		protected unsafe void* ptrDocProp;
		protected unsafe void* hTextBuffer;
		/// <summary>
		/// Separate cursor into the text buffer, used by SkipEOLWhiteSpace and kept below nTextSize
		/// there.
		/// </summary>
		protected unsafe byte* ptrTextStart;
		protected unsafe byte* ptrTextChar;
		protected int nTextSize;
		protected int nTextChar;
		protected unsafe void* ptrFirstFontTbl;
		protected unsafe void* ptrCrntFontTbl;
		protected unsafe void* ptrFirstColorTbl;
		protected unsafe void* ptrCrntColorTbl;
		protected unsafe void* ptrFirstParaProp;
		protected unsafe void* ptrLastParaProp;
		protected unsafe void* ptrFirstChrProp;
		protected unsafe void* ptrLastChrProp;
		protected int nDefTab;
		protected int nDefFont;
		protected int nDefFontSize;
		protected int nDefTextColor;
		protected int nLastPrintedChar;
		protected int nLastPrintedRow;
		#endregion

		#region Constructors & Destructors
		/// <summary>
		/// Runs the WelnoRix static initialisation before anything else; the object stays invalid
		/// until a load succeeds.
		/// </summary>
		public RTF()
		{
			global::WelnoRix.Functions.EnsureStaticInit();
			lIsValid = false;
		}

		/// <summary>
		/// Releases state through Destroy, the same call a new load makes before it reuses the
		/// object.
		/// </summary>
		~RTF()
		{
			this.Destroy();
		}
		#endregion
		#region Private/Protected Methods
		/// <summary>
		/// Searches the table linearly by symbol and routes the keyword by its action. Unknown
		/// keywords return SUCCESS, so the parser ignores them rather than failing.
		/// </summary>
		public virtual unsafe int TranslateKeyword(string cKeyword, int nParam, bool lParam)
		{
			global::RTFState* hRtf = (global::RTFState*)ptrRTFState;
			Vulcan.__Symbol sKeyW = VulcanRTFuncs.Functions.AsSymbol(cKeyword);
			int i;

			for (i = 1; i <= RTF.COUNT_KEYWORDS; i++)
			{
				if (sKeyW == global::WelnoRix.Functions.aRTFSym[i - 1].sKeyword)
				{
					break;
				}
			}

			// No entry matched. The group is skipped only when the previous keyword was IGNORABLE,
			// and the flag is cleared in either case.
			if (i > RTF.COUNT_KEYWORDS)
			{
				if (lSkipDestIfUnk)
				{
					hRtf->nRTFDestination = RTF.SECT_SKIP;
				}
				lSkipDestIfUnk = false;
				return RTF.SUCCESS;
			}

			lSkipDestIfUnk = false;
			switch (global::WelnoRix.Functions.aRTFSym[i - 1].nAction)
			{
				case RTF.ACTION_PROPERTY:
					// The table default replaces the parameter when the entry demands it or when
					// no digits followed the keyword, for example a bare keyword with lParam
					// false.
					if (global::WelnoRix.Functions.aRTFSym[i - 1].lPassDflt || !lParam)
					{
						nParam = global::WelnoRix.Functions.aRTFSym[i - 1].nDefault;
					}
					return ApplyPropChange((int)global::WelnoRix.Functions.aRTFSym[i - 1].nIDX, nParam);
				case RTF.ACTION_CHAR:
					return DispatchChar((int)global::WelnoRix.Functions.aRTFSym[i - 1].nIDX);
				case RTF.ACTION_DESTINATION:
					return ChangeDest((int)global::WelnoRix.Functions.aRTFSym[i - 1].nIDX);
				case RTF.ACTION_SPECIAL:
					return ParseSpecialKeyword((int)global::WelnoRix.Functions.aRTFSym[i - 1].nIDX, nParam);
				default:
					return RTF.ERR_PROCESSKEY;
			}
		}
		#endregion
		#region Public Methods
		public virtual unsafe void* ParaProp
		{
			get { return this.ptrFirstParaProp; }
		}

		public virtual unsafe void* ColorTable
		{
			get { return this.ptrFirstColorTbl; }
		}

		public virtual unsafe void* ChrProp
		{
			get { return this.ptrFirstChrProp; }
		}

		public virtual bool DrawText(global::CalvaVex.Classmate.cHDC oDC, int nY = 0, int nX = 0, int nHeight = 0,
			int nWidth = 0, int nStartChar = 1, bool lPrint = true)
		{
			return true;
		}

		/// <summary>
		/// Parses the loaded buffer from ParseBegin to ParseEnd, one byte per loop pass. Any
		/// handler that does not return SUCCESS stops the loop.
		/// </summary>
		public virtual unsafe int Parse()
		{
			// Native strings made by String2Psz pile up here; the finally block frees them on
			// every exit path.
			List<IntPtr> pszList = new List<IntPtr>();
			try
			{
				global::RTFState* hRtf;
				short rtfChar;
				string cChar = "";
				// A hex character is built from nBase (2) digits; baseSize counts the digits still
				// needed and val accumulates them.
				short nBase = 2;
				short baseSize = nBase;
				short val = 0;

				if (ParseBegin() != RTF.SUCCESS)
				{
					return nError;
				}

				short zero = (short)VulcanRTFuncs.Functions.Asc("0");
				short a = (short)VulcanRTFuncs.Functions.Asc("A");

				while (nRTFChar <= nRTFSize)
				{
					rtfChar = *ptrRTFChar;
					// Read from the field on every byte, so a change to ptrRTFState made by an
					// earlier call is picked up.
					hRtf = (global::RTFState*)ptrRTFState;
					// In bin-data state, every byte goes to DispatchChar unchanged, including
					// braces and backslashes.
					if (hRtf->nRTFState == RTF.RTF_SKIP_BIN)
					{
						if (DispatchChar((int)rtfChar) != RTF.SUCCESS)
						{
							break;
						}
					}
					else
					{
						cChar = VulcanRTFuncs.Functions.Chr((uint)(ushort)rtfChar);
						if (cChar == "{")
						{
							if (PushState() != RTF.SUCCESS)
							{
								break;
							}
						}
						else if (cChar == "}")
						{
							if (PopState() != RTF.SUCCESS)
							{
								break;
							}
						}
						else if (cChar == "\\")
						{
							if (ParseKeyword() != RTF.SUCCESS)
							{
								break;
							}
						}
						else if (rtfChar != 13 && rtfChar != 10)
						{
							// Only bytes other than braces, backslash, CR and LF reach this point.
							// They are plain text, part of a hex pair, or a parse error in any
							// other state.
							hRtf = (global::RTFState*)ptrRTFState;
							if (hRtf->nRTFState == RTF.RTF_TEXT_CHAR)
							{
								if (DispatchChar((int)rtfChar) != RTF.SUCCESS)
								{
									break;
								}
							}
							else if (hRtf->nRTFState != RTF.RTF_HEX_CHAR)
							{
								nError = RTF.ERR_PARSEERROR;
								break;
							}
							else
							{
								// Example: the digits "e9" become E → 14, then shift → 224, then 9
								// → 233. DispatchChar receives 233, and the state returns to text.
								cChar = VulcanRTFuncs.Functions.Upper(cChar);
								if (!VulcanRTFuncs.Functions.IsXDigit(new Vulcan.__Psz(Vulcan.Internal.CompilerServices.String2Psz(cChar, pszList))))
								{
									nError = RTF.ERR_HEXNONHEX;
									break;
								}
								rtfChar = (short)VulcanRTFuncs.Functions.Asc(cChar);
								if (rtfChar < a)
								{
									val = (short)(val + (rtfChar - zero));
								}
								else
								{
									val = (short)(val + (rtfChar - a + 10));
								}
								baseSize--;
								if (baseSize == 0)
								{
									if (DispatchChar((int)val) != RTF.SUCCESS)
									{
										break;
									}
									baseSize = nBase;
									val = 0;
									hRtf->nRTFState = RTF.RTF_TEXT_CHAR;
								}
								else
								{
									val <<= 4;
								}
							}
						}
					}

					// ParseKeyword leaves the cursor on the last byte it consumed, so this step
					// moves past that byte.
					ptrRTFChar += 1;
					nRTFChar++;
				}

				// Also reached after a break, so ParseEnd runs even when a step failed.
				return ParseEnd();
			}
			finally
			{
				Vulcan.Internal.CompilerServices.String2PszRelease(pszList);
			}
		}

		public virtual int EndGroupAction(int nRTFDestination)
		{
			return RTF.SUCCESS;
		}
		#endregion
		#region Properties
		public virtual int Error
		{
			get { return nError; }
		}

		/// <summary>
		/// Returns null before a successful load; the int properties below return -1 in the same
		/// case.
		/// </summary>
		public virtual unsafe void* TextBufferHandle
		{
			get
			{
				if (lIsValid)
				{
					return hTextBuffer;
				}
				return null;
			}
		}

		public virtual unsafe void* FontTable
		{
			get { return this.ptrFirstFontTbl; }
		}

		public virtual bool IsValid
		{
			get { return this.lIsValid; }
		}

		public virtual int TextBufferLength
		{
			get
			{
				if (lIsValid)
				{
					return nTextSize;
				}
				return -1;
			}
		}

		public virtual int LastPrintedChar
		{
			get
			{
				if (lIsValid)
				{
					return nLastPrintedChar;
				}
				return -1;
			}
		}

		public virtual int LastPrintedRow
		{
			get
			{
				if (lIsValid)
				{
					return nLastPrintedRow;
				}
				return -1;
			}
		}

		/// <summary>
		/// Accepts only a non-empty string that starts with "{\rtf". It copies the string into
		/// global memory of its length plus 4 bytes and parses that copy.
		/// </summary>
		public virtual unsafe bool LoadRTFFromDynaString(string cString)
		{
			List<IntPtr> pszList = new List<IntPtr>();
			try
			{
				bool lRes = false;
				uint cLen = (uint)cString.Length;

				if (cLen != 0 && VulcanRTFuncs.Functions.Left(cString, 5u) == "{\\rtf")
				{
					void* hRes = VeltaTro.Functions.GlobalAlloc(RTF.GMEM_MOVEABLE | RTF.GMEM_NODISCARD, cLen + 4u);

					if (hRes != null)
					{
						void* hString = VeltaTro.Functions.GlobalLock(hRes);
						VeltaTro.Functions.RtlCopyMemory(hString, (void*)new Vulcan.__Psz(Vulcan.Internal.CompilerServices.String2Psz(cString, pszList)), cLen);
						// Earlier state is destroyed only after the new copy exists, so a failed
						// allocation leaves the old state in place.
						this.Destroy();
						ptrRTFStart = (byte*)hString;
						nRTFSize = (int)cLen;
						if (this.Parse() == RTF.SUCCESS)
						{
							lIsValid = true;
							lRes = true;
						}

						// The copy is unlocked and freed after Parse, whether or not parsing
						// succeeded.
						VeltaTro.Functions.GlobalUnlock(hRes);
						VeltaTro.Functions.GlobalFree(hRes);
					}
				}
				return lRes;
			}
			finally
			{
				Vulcan.Internal.CompilerServices.String2PszRelease(pszList);
			}
		}

		/// <summary>
		/// Resolves the alias to a work-area number: NIL gives the current area, a string is
		/// selected by name, and an object supplies its Alias. A field name becomes a position
		/// looked up within that area.
		/// </summary>
		public virtual bool LoadRTFFromField(Vulcan.__Usual xField, Vulcan.__Usual xAlias)
		{
			bool lRes = false;

			xAlias = !(xAlias == Vulcan.__Usual._NIL) ? xAlias : (Vulcan.__Usual)VulcanRTFuncs.Functions.Select(new Vulcan.__Usual[0]);
			if (VulcanRTFuncs.Functions.ValType(xAlias) == "C")
			{
				xAlias = (Vulcan.__Usual)VulcanRTFuncs.Functions.Select(new Vulcan.__Usual[] { xAlias });
			}
			else if (VulcanRTFuncs.Functions.ValType(xAlias) == "O")
			{
				xAlias = (Vulcan.__Usual)VulcanRTFuncs.Functions.Select(new Vulcan.__Usual[] { VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(xAlias), "Alias") });
			}

			if (VulcanRTFuncs.Functions.ValType(xField) == "C")
			{
				VulcanRTFuncs.Functions.__pushWorkarea(xAlias);
				uint nField = VulcanRTFuncs.Functions.FieldPos((string)xField);
				VulcanRTFuncs.Functions.__popWorkarea();
				xField = (Vulcan.__Usual)nField;
			}

			// A zero from either lookup skips the load and returns false.
			if ((xAlias > (Vulcan.__Usual)0) && (xField > (Vulcan.__Usual)0))
			{
				RTF oArea = this;
				VulcanRTFuncs.Functions.__pushWorkarea(xAlias);
				Vulcan.__Usual cRTFString = VulcanRTFuncs.Functions.FieldGet((uint)xField);
				VulcanRTFuncs.Functions.__popWorkarea();
				lRes = oArea.LoadRTFFromDynaString((string)cRTFString);
			}

			return lRes;
		}

		/// <summary>
		/// Advances first and then reads, so it returns the byte after the current one. At the end
		/// it returns -1 and sets ERR_ENDOFFILE without moving the cursor.
		/// </summary>
		public virtual unsafe int NextChar
		{
			get
			{
				// at the end of the buffer?
				if (nRTFChar == nRTFSize)
				{
					nError = RTF.ERR_ENDOFFILE;
					return -1;
				}
				// no -- get next char
				ptrRTFChar += 1;
				nRTFChar += 1;
				return *ptrRTFChar;
			}
		}

		/// <summary>
		/// Reads a keyword after the backslash. Example: "\fs24 " gives cSym "fs", nParam 24 and
		/// lParam true. A non-letter such as "\{" is passed on at once as a one-character symbol
		/// with no parameter.
		/// </summary>
		public virtual unsafe int ParseKeyword()
		{
			List<IntPtr> pszList = new List<IntPtr>();
			try
			{
				string cSym = "";
				string cNum = "";
				string cCurr = "";
				uint rtfChar = 0;
				int nParam = 0;

				bool lNeg = false;
				bool lParam = false;

				if (nRTFChar == nRTFSize)
				{
					nError = RTF.ERR_ENDOFFILE;
					return nError;
				}

				ptrRTFChar += 1;
				nRTFChar += 1;

				rtfChar = *ptrRTFChar;
				cCurr = VulcanRTFuncs.Functions.Chr(rtfChar);
				if (!VulcanRTFuncs.Functions.IsAlpha(new Vulcan.__Psz(Vulcan.Internal.CompilerServices.String2Psz(cCurr, pszList))))
				{
					cSym = cCurr;
					return TranslateKeyword(cSym, 0, lParam);
				}

				while (VulcanRTFuncs.Functions.IsAlpha(new Vulcan.__Psz(Vulcan.Internal.CompilerServices.String2Psz(cCurr, pszList))))
				{
					cSym = cSym + cCurr;
					if (nRTFChar == nRTFSize)
					{
						nError = RTF.ERR_ENDOFFILE;
						return nError;
					}
					ptrRTFChar += 1;
					nRTFChar += 1;
					rtfChar = *ptrRTFChar;
					cCurr = VulcanRTFuncs.Functions.Chr(rtfChar);
				}

				// A minus sign before the digits negates the value, so "\li-360" gives -360.
				if (cCurr == "-")
				{
					lNeg = true;
					if (nRTFChar == nRTFSize)
					{
						nError = RTF.ERR_ENDOFFILE;
						return nError;
					}
					ptrRTFChar += 1;
					nRTFChar += 1;

					rtfChar = *ptrRTFChar;
					cCurr = VulcanRTFuncs.Functions.Chr(rtfChar);
				}

				if (VulcanRTFuncs.Functions.IsDigit(new Vulcan.__Psz(Vulcan.Internal.CompilerServices.String2Psz(cCurr, pszList))))
				{
					lParam = true;
					while (VulcanRTFuncs.Functions.IsDigit(new Vulcan.__Psz(Vulcan.Internal.CompilerServices.String2Psz(cCurr, pszList))))
					{
						cNum += cCurr;
						if (nRTFChar == nRTFSize)
						{
							nError = RTF.ERR_ENDOFFILE;
							return nError;
						}
						ptrRTFChar += 1;
						nRTFChar += 1;

						rtfChar = *ptrRTFChar;
						cCurr = VulcanRTFuncs.Functions.Chr(rtfChar);
					}
					nParam = (int)VulcanRTFuncs.Functions.Val(cNum);
					if (lNeg)
					{
						nParam = -nParam;
					}
				}

				// A single space ends the keyword and is consumed. Any other delimiter is stepped
				// back over, so Parse reads it as the next byte.
				if (cCurr != " ")
				{
					ptrRTFChar -= 1;
					nRTFChar -= 1;
				}

				return TranslateKeyword(cSym, nParam, lParam);
			}
			finally
			{
				Vulcan.Internal.CompilerServices.String2PszRelease(pszList);
			}
		}

		/// <summary>
		/// Handles keywords whose effect is on parser state rather than on text. Inside a SECT_SKIP
		/// destination, only the bin-data keyword still acts, because the following raw bytes must
		/// be skipped.
		/// </summary>
		public virtual unsafe int ParseSpecialKeyword(int nIndex, int nParam)
		{
			global::RTFState* hRtf = (global::RTFState*)ptrRTFState;
			global::DFTColorTable* hColorTable;

			if ((hRtf->nRTFDestination == RTF.SECT_SKIP) && (nIndex != RTF.DEST_BINDATA))
			{
				return RTF.SUCCESS;
			}
			else if (nIndex == RTF.DEST_BINDATA)
			{
				hRtf->nRTFState = RTF.RTF_SKIP_BIN;
				cbBin = nParam;
			}
			else if (nIndex == RTF.IGNORABLE)
			{
				lSkipDestIfUnk = true;
			}
			else if (nIndex == RTF.HEXCHAR)
			{
				hRtf->nRTFState = RTF.RTF_HEX_CHAR;
			}
			else if (nIndex == RTF.DEFAULTTAB)
			{
				nDefTab = nParam;
			}
			else if (nIndex == RTF.DEFAULTFONT)
			{
				nDefFont = nParam;
			}
			else if (nIndex == RTF.SETREDVALUE)
			{
				// The parameter is cut to a byte, so 256 becomes 0. These cases need
				// ptrCrntColorTbl to point at the entry being filled.
				hColorTable = (global::DFTColorTable*)this.ptrCrntColorTbl;
				hColorTable->nRed = (byte)nParam;
			}
			else if (nIndex == RTF.SETGREENVALUE)
			{
				hColorTable = (global::DFTColorTable*)this.ptrCrntColorTbl;
				hColorTable->nGreen = (byte)nParam;
			}
			else if (nIndex == RTF.SETBLUEVALUE)
			{
				hColorTable = (global::DFTColorTable*)this.ptrCrntColorTbl;
				hColorTable->nBlue = (byte)nParam;
			}
			else
			{
				return RTF.ERR_UNKNOWNKEY;
			}

			return RTF.SUCCESS;
		}

		/// <summary>
		/// At a CR, it skips the CR and an optional LF. At a space, it skips the run of spaces and
		/// tabs. A leading tab or any other byte leaves the cursor where it is.
		/// </summary>
		public virtual unsafe void SkipEOLWhiteSpace()
		{
			if (nTextChar < nTextSize)
			{
				uint data = *ptrTextChar;
				switch (data)
				{
					case 13:
						ptrTextChar += 1;
						nTextChar += 1;
						if (nTextChar < nTextSize && *ptrTextChar == 10)
						{
							ptrTextChar += 1;
							nTextChar += 1;
						}
						break;
					case 32:
						while (nTextChar < nTextSize && ((*ptrTextChar == 32) || (*ptrTextChar == 9)))
						{
							ptrTextChar += 1;
							nTextChar += 1;
						}
						break;
				}
			}
		}
		#endregion
	}
}
#pragma warning restore 1591
