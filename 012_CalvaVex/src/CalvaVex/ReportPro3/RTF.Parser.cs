#pragma warning disable 1591

namespace CalvaVex.ReportPro3
{
	using global::System;
	using global::System.Runtime.InteropServices;

	// The steps of RTF.Parse's state machine: the group stack ({ pushes a copy of the current state,
	// } pops it), the destinations (text, font table, colour table, skipped groups), the character and
	// paragraph properties (kept as lists of runs: a new run starts at the first character written after
	// a property changed) and the plain text written to the text buffer.
	public partial class RTF
	{
		// destinations (ChangeDest's indexes in the keyword table; SECT_SKIP = 3)
		private const int DEST_TEXT = 0;
		private const int DEST_FONTTBL = 4;
		private const int DEST_COLORTBL = 5;

		// property indexes (ApplyPropChange)
		private const int PROP_BOLD = 1;
		private const int PROP_FIRSTINDENT = 4;
		private const int PROP_FONT = 5;
		private const int PROP_FONTCHARSET = 6;
		private const int PROP_FONTFAMILY = 7;
		private const int PROP_FONTPITCH = 8;
		private const int PROP_FONTSIZE = 9;
		private const int PROP_ITALIC = 10;
		private const int PROP_JUSTIFY = 11;
		private const int PROP_LEFTINDENT = 13;
		private const int PROP_PARDEFAULT = 18;
		private const int PROP_PLAIN = 19;
		private const int PROP_RIGHTINDENT = 20;
		private const int PROP_UNDERLINE = 23;
		private const int PROP_TAB = 30;
		private const int PROP_COLOR = 31;

		/// <summary>Frees what a parse built (states, tables, property lists, text buffer).</summary>
		public virtual unsafe bool Destroy()
		{
			while (ptrRTFState != null)
			{
				void* pNext = ((global::RTFState*)ptrRTFState)->ptrNextState;
				Marshal.FreeHGlobal((IntPtr)ptrRTFState);
				ptrRTFState = pNext;
			}
			_FreeList(ref ptrFirstFontTbl, (int)Marshal.OffsetOf(typeof(global::DFTFontTable), "ptrNextFont"));
			_FreeList(ref ptrFirstColorTbl, (int)Marshal.OffsetOf(typeof(global::DFTColorTable), "ptrNextColor"));
			_FreeList(ref ptrFirstChrProp, (int)Marshal.OffsetOf(typeof(global::DFTCharProp), "ptrNextState"));
			_FreeList(ref ptrFirstParaProp, (int)Marshal.OffsetOf(typeof(global::DFTParaProp), "ptrNextState"));
			ptrCrntFontTbl = ptrCrntColorTbl = ptrLastChrProp = ptrLastParaProp = null;
			if (hTextBuffer != null)
			{
				Marshal.FreeHGlobal((IntPtr)hTextBuffer);
				hTextBuffer = null;
			}
			ptrTextStart = ptrTextChar = null;
			nTextSize = nTextChar = 0;
			lIsValid = false;
			return true;
		}

		private static unsafe void _FreeList(ref void* pFirst, int nNextOffset)
		{
			while (pFirst != null)
			{
				void* pNext = *(void**)((byte*)pFirst + nNextOffset);
				Marshal.FreeHGlobal((IntPtr)pFirst);
				pFirst = pNext;
			}
		}

		private static unsafe void* _Alloc(int nSize)
		{
			void* p = (void*)Marshal.AllocHGlobal(nSize);
			byte* b = (byte*)p;
			for (int i = 0; i < nSize; i++)
			{
				b[i] = 0;
			}
			return p;
		}

		/// <summary>Starts a parse at the beginning of the RTF text: one outer state with the document's
		/// defaults (12 points, black, left aligned), an empty text buffer as large as the RTF text.</summary>
		public virtual unsafe int ParseBegin()
		{
			nError = RTF.SUCCESS;
			ptrRTFChar = ptrRTFStart;
			nRTFChar = 1;
			nGroup = 0;
			cbBin = 0;
			lSkipDestIfUnk = false;
			nChrStamp = 0;
			nDefFontSize = 24;
			global::RTFState* hRtf = (global::RTFState*)_Alloc(sizeof(global::RTFState));
			hRtf->nRTFState = RTF.RTF_TEXT_CHAR;
			hRtf->nRTFDestination = DEST_TEXT;
			hRtf->sChrProp.nSize = nDefFontSize;
			hRtf->sChrProp.nFont = nDefFont;
			ptrRTFState = hRtf;
			hTextBuffer = _Alloc(nRTFSize + 1);
			ptrTextStart = ptrTextChar = (byte*)hTextBuffer;
			nTextSize = 0;
			nTextChar = 0;
			return RTF.SUCCESS;
		}

		/// <summary>Ends the parse: every group closed, the text buffer's length fixed.</summary>
		public virtual unsafe int ParseEnd()
		{
			if (nError != RTF.SUCCESS)
			{
				return nError;
			}
			if (nGroup > 0)
			{
				nError = RTF.ERR_PARSEERROR;
				return nError;
			}
			nTextChar = 0;
			ptrTextChar = ptrTextStart;
			return RTF.SUCCESS;
		}

		/// <summary>{: a new group starts with a copy of the current state.</summary>
		public virtual unsafe int PushState()
		{
			global::RTFState* hNew = (global::RTFState*)_Alloc(sizeof(global::RTFState));
			*hNew = *(global::RTFState*)ptrRTFState;
			hNew->nRTFState = RTF.RTF_TEXT_CHAR;
			hNew->ptrNextState = ptrRTFState;
			ptrRTFState = hNew;
			nGroup++;
			return RTF.SUCCESS;
		}

		/// <summary>}: the group ends; the state before it comes back (and with it its properties).</summary>
		public virtual unsafe int PopState()
		{
			global::RTFState* hRtf = (global::RTFState*)ptrRTFState;
			if (nGroup <= 0 || hRtf->ptrNextState == null)
			{
				nError = RTF.ERR_PARSEERROR;
				return nError;
			}
			int nDest = hRtf->nRTFDestination;
			ptrRTFState = hRtf->ptrNextState;
			Marshal.FreeHGlobal((IntPtr)hRtf);
			nGroup--;
			hRtf = (global::RTFState*)ptrRTFState;
			if (nDest != hRtf->nRTFDestination)
			{
				return EndGroupAction(nDest);
			}
			return RTF.SUCCESS;
		}

		/// <summary>A destination keyword: the group's text goes to the font table, the colour table or
		/// (any other destination) nowhere.</summary>
		public virtual unsafe int ChangeDest(int nIndex)
		{
			global::RTFState* hRtf = (global::RTFState*)ptrRTFState;
			if (hRtf->nRTFDestination == RTF.SECT_SKIP)
			{
				return RTF.SUCCESS;
			}
			switch (nIndex)
			{
				case DEST_FONTTBL:
					hRtf->nRTFDestination = DEST_FONTTBL;
					break;
				case DEST_COLORTBL:
					hRtf->nRTFDestination = DEST_COLORTBL;
					ptrCrntColorTbl = _NewColor();
					break;
				default:
					hRtf->nRTFDestination = RTF.SECT_SKIP;
					break;
			}
			return RTF.SUCCESS;
		}

		private unsafe void* _NewColor()
		{
			global::DFTColorTable* hColor = (global::DFTColorTable*)_Alloc(sizeof(global::DFTColorTable));
			if (ptrFirstColorTbl == null)
			{
				ptrFirstColorTbl = hColor;
			}
			else
			{
				((global::DFTColorTable*)ptrCrntColorTbl)->ptrNextColor = hColor;
			}
			return hColor;
		}

		private unsafe global::DFTFontTable* _CurrentFont()
		{
			if (ptrCrntFontTbl == null)
			{
				global::DFTFontTable* hFont = (global::DFTFontTable*)_Alloc(sizeof(global::DFTFontTable));
				if (ptrFirstFontTbl == null)
				{
					ptrFirstFontTbl = hFont;
				}
				else
				{
					global::DFTFontTable* hLast = (global::DFTFontTable*)ptrFirstFontTbl;
					while (hLast->ptrNextFont != null)
					{
						hLast = (global::DFTFontTable*)hLast->ptrNextFont;
					}
					hLast->ptrNextFont = hFont;
				}
				ptrCrntFontTbl = hFont;
			}
			return (global::DFTFontTable*)ptrCrntFontTbl;
		}

		/// <summary>A property keyword changes the group's character or paragraph properties (or, in the font
		/// table, the font being defined).</summary>
		public virtual unsafe int ApplyPropChange(int nIndex, int nParam)
		{
			global::RTFState* hRtf = (global::RTFState*)ptrRTFState;
			if (hRtf->nRTFDestination == RTF.SECT_SKIP)
			{
				return RTF.SUCCESS;
			}
			if (hRtf->nRTFDestination == DEST_FONTTBL)
			{
				switch (nIndex)
				{
					case PROP_FONT: _CurrentFont()->nNumber = nParam; break;
					case PROP_FONTFAMILY: _CurrentFont()->nFamily = nParam; break;
					case PROP_FONTCHARSET: _CurrentFont()->nCharSet = nParam; break;
					case PROP_FONTPITCH: _CurrentFont()->nPitch = nParam; break;
				}
				return RTF.SUCCESS;
			}
			global::DFTCharProp* c = &hRtf->sChrProp;
			global::DFTParaProp* p = &hRtf->sParaProp;
			switch (nIndex)
			{
				case PROP_BOLD: c->lBold = (Vulcan.__WinBool)(nParam != 0); break;
				case PROP_ITALIC: c->lItalic = (Vulcan.__WinBool)(nParam != 0); break;
				case PROP_UNDERLINE: c->lUnderline = (Vulcan.__WinBool)(nParam != 0); break;
				case PROP_FONTSIZE: c->nSize = nParam; break;
				case PROP_COLOR: c->nTextColor = nParam; break;
				case PROP_FONT: c->nFont = nParam; break;
				case PROP_PLAIN:
					*c = default(global::DFTCharProp);
					c->nSize = nDefFontSize;
					c->nFont = nDefFont;
					break;
				case PROP_LEFTINDENT: p->xaLeft = nParam; break;
				case PROP_RIGHTINDENT: p->xaRight = nParam; break;
				case PROP_FIRSTINDENT: p->xaFirst = nParam; break;
				case PROP_JUSTIFY: p->just = nParam; break;
				case PROP_TAB:
					if (p->nTabs < 20)
					{
						p->aTabs[p->nTabs++] = nParam;
					}
					break;
				case PROP_PARDEFAULT:
					*p = default(global::DFTParaProp);
					break;
				default:
					return RTF.SUCCESS;
			}
			hRtf->nChrStamp = ++nChrStamp;      // the next character starts a new run
			return RTF.SUCCESS;
		}

		/// <summary>A character of the current destination: bytes of \bin data are passed over, a font name
		/// or a colour ends at ';', text is written to the text buffer (a new character or paragraph run
		/// starting where the properties changed).</summary>
		public virtual unsafe int DispatchChar(int nChar)
		{
			global::RTFState* hRtf = (global::RTFState*)ptrRTFState;
			if (hRtf->nRTFState == RTF.RTF_SKIP_BIN)
			{
				if (--cbBin <= 0)
				{
					hRtf->nRTFState = RTF.RTF_TEXT_CHAR;
				}
				return RTF.SUCCESS;
			}
			switch (hRtf->nRTFDestination)
			{
				case RTF.SECT_SKIP:
					return RTF.SUCCESS;
				case DEST_FONTTBL:
					if (nChar == ';')
					{
						ptrCrntFontTbl = null;
					}
					else
					{
						global::DFTFontTable* hFont = _CurrentFont();
						int n = 0;
						while (n < 31 && hFont->cName[n] != 0)
						{
							n++;
						}
						if (n < 31)
						{
							hFont->cName[n] = (byte)nChar;
						}
					}
					return RTF.SUCCESS;
				case DEST_COLORTBL:
					if (nChar == ';')
					{
						ptrCrntColorTbl = _NewColor();
					}
					return RTF.SUCCESS;
			}
			if (ptrLastChrProp == null || ((global::DFTCharProp*)ptrLastChrProp)->nEscapement != (int)hRtf->nChrStamp)
			{
				global::DFTCharProp* hChr = (global::DFTCharProp*)_Alloc(sizeof(global::DFTCharProp));
				*hChr = hRtf->sChrProp;
				hChr->nStartChar = nTextSize;
				hChr->nEscapement = (int)hRtf->nChrStamp;
				hChr->ptrNextState = null;
				if (ptrLastChrProp == null)
				{
					ptrFirstChrProp = hChr;
				}
				else
				{
					((global::DFTCharProp*)ptrLastChrProp)->ptrNextState = hChr;
				}
				ptrLastChrProp = hChr;
			}
			global::DFTParaProp* hLastPara = (global::DFTParaProp*)ptrLastParaProp;
			if (hLastPara == null || nTextSize > 0 && ptrTextStart[nTextSize - 1] == 10)
			{
				global::DFTParaProp* hPara = (global::DFTParaProp*)_Alloc(sizeof(global::DFTParaProp));
				*hPara = hRtf->sParaProp;
				hPara->nFirstChar = nTextSize;
				hPara->ptrNextState = null;
				if (hLastPara == null)
				{
					ptrFirstParaProp = hPara;
				}
				else
				{
					hLastPara->ptrNextState = hPara;
				}
				ptrLastParaProp = hLastPara = hPara;
			}
			if (nTextSize < nRTFSize)
			{
				ptrTextStart[nTextSize++] = (byte)nChar;
				hLastPara->nLastChar = nTextSize - 1;
			}
			return RTF.SUCCESS;
		}
	}
}
#pragma warning restore 1591
