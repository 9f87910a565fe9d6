/*
 * Edits a single line of text through a picture: the Picture setter keeps the mask part of the
 * picture in cMask, its length in nMaskLen and a matching TextLimit. The Value setter records the
 * value's type in nDataType and formats it with that picture, and Value reads it back by that
 * type. Typed, deleted, cut and pasted characters are checked against the mask one position at a
 * time. Work happens in a buffer of exactly nMaskLen characters, shifted over the input positions
 * (_ScrollBuffer) or moved by window (_MoveBuffer). The cursor jumps over the mask's literal
 * characters.
 */
namespace CalvaVex.Classmate
{
	using System.Runtime.InteropServices;
	using Vulcan;
	using RT = VulcanRTFuncs.Functions;
	using Win32 = VeltaTro.Functions;
	using GuiFunctions = CalvaVex_Classmate_Gui.Functions;

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public unsafe class cMaskedEdit : cSingleLineEdit
	{
		private const int UsualTypeLong = 1;
		private const int UsualTypeDate = 2;
		private const int UsualTypeFloat = 3;
		private const int UsualTypeString = 7;
		private const int UsualTypeLogic = 8;

		private const uint WM_DESTROY = 0x0002;
		private const uint WM_CUT = 0x0300;
		private const uint WM_PASTE = 0x0302;

		private const uint VK_BACK = 0x08;
		private const uint VK_SHIFT = 0x10;
		private const uint VK_LEFT = 0x25;
		private const uint VK_UP = 0x26;
		private const uint VK_RIGHT = 0x27;
		private const uint VK_DOWN = 0x28;
		private const uint VK_INSERT = 0x2D;
		private const uint VK_DELETE = 0x2E;

		private const int CTRL_C = 3;
		private const int CTRL_V = 22;
		private const int CTRL_X = 24;

		private const int INSERT_ON = 1;
		private const int INSERT_OFF = 2;

		protected bool lExistingEdit;

		protected string cPicture;
		protected string cMask;
		protected uint nMaskLen;
		/// <summary>
		/// Locale decimal and thousands separators, read once at construction, stand in for the
		/// mask's '.' and ',' in numeric masks.
		/// </summary>
		protected uint nDecSep;
		protected uint nThousSep;
		protected int nDataType;

		public bool BeepOnInvalidKey;

		/// <summary>oOwner, nID, oPoint, oDimension, cText, kStyle, kExStyle</summary>
		public cMaskedEdit(params __Usual[] args) : base(args)
		{
			cPicture = "";
			cMask = "";
			nDecSep = RT.SetDecimalSep();
			nThousSep = RT.SetThousandSep();
		}

		public override int OnFocusChange(cFocusChangeEvent oEvent)
		{
			// On losing focus after an edit, writing Value back to itself reformats the text
			// through the picture; Modified is then set again so the flag stays true whatever that
			// write did to it.
			if (!oEvent.GotFocus && Modified)
			{
				Value = Value;
				Modified = true;
			}
			return base.OnFocusChange(oEvent);
		}

		public virtual string _TextValue
		{
			set
			{
				// This local shadows the field, so the separator swap below never changes the
				// stored mask.
				string cMask;

				cMask = "";
				if (this.cMask != "")
				{
					cMask = this.cMask;
					// For numeric types the mask's ',' and '.' become the locale separators: with
					// '.' for thousands and ',' for decimals, "999,999.99" turns into
					// "999.999,99".
					if (nDataType == UsualTypeLong || nDataType == UsualTypeFloat)
					{
						char[] maskChars = cMask.ToCharArray();
						for (int i = 0; i < maskChars.Length; i++)
						{
							if (maskChars[i] == ',')
							{
								maskChars[i] = (char)nThousSep;
							}
							else if (maskChars[i] == '.')
							{
								maskChars[i] = (char)nDecSep;
							}
						}
						cMask = new string(maskChars);
					}
					// The value is padded to the mask length before Transform, so the text always
					// fills every mask position.
					base.TextValue = RT.Transform(RT.PadR((object)value, nMaskLen), cMask);
				}
				else
				{
					base.TextValue = value;
				}
			}
		}

		public virtual void _Beep()
		{
			if (BeepOnInvalidKey)
			{
				Win32.MessageBeep(0u);
			}
		}

		public virtual bool _CanAcceptChar(int nPos, ref int nChar)
		{
			string cMask;
			string cKey;

			// The uint cast also rejects a negative position, which wraps to a huge value.
			if ((uint)nPos >= nMaskLen)
			{
				return false;
			}

			cMask = RT.SubStr(this.cMask, nPos + 1, 1);
			cKey = RT.Chr((uint)nChar);
			if (cMask == "X")
			{
				return true;
			}
			else if (cMask == "9")
			{
				return string.Compare(cKey, "0") > -1 && string.Compare(cKey, "9") < 1;
			}
			else if (cMask == "Y")
			{
				return cKey == "Y" || cKey == "N";
			}
			else if (cMask == "L")
			{
				return cKey == "T" || cKey == "F";
			}
			else if (cMask == "N" || cMask == "#")
			{
				return (string.Compare(cKey, "0") > -1 && string.Compare(cKey, "9") < 1) || cKey == "+" || cKey == "-";
			}
			else if (cMask == "!")
			{
				// '!' accepts any key; a lowercase letter is uppercased and handed back through
				// nChar, so the caller inserts 'A' when 'a' was typed.
				if (string.Compare(cKey, "a") > -1 && string.Compare(cKey, "z") < 1)
				{
					cKey = RT.Upper(cKey);
					nChar = (int)RT.Asc(cKey);
				}
				return true;
			}
			else if (cMask == "," && (nDataType == UsualTypeLong || nDataType == UsualTypeFloat))
			{
				return nChar == (int)nThousSep;
			}
			else if (cMask == "." && (nDataType == UsualTypeLong || nDataType == UsualTypeFloat))
			{
				return nChar == (int)nDecSep;
			}
			// Any other mask character is a literal and only the same character fits it.
			return cMask == cKey;
		}

		/// <summary>The text as characters, one per mask position: pszText (a buffer of the caller's) or the
		/// control's text.</summary>
		protected virtual unsafe char[] _GetBuffer(byte* pszText)
		{
			string cText = pszText != null ? RT.Psz2String((__Psz)(System.IntPtr)pszText) : TextValue;
			// Short text is padded with blanks and long text cut, so the array always has nMaskLen
			// entries.
			return cText.PadRight((int)nMaskLen).Substring(0, (int)nMaskLen).ToCharArray();
		}

		/// <summary>Writes the characters back: into pszText, or as the control's text.</summary>
		protected virtual unsafe void _PutBuffer(char[] aChars, byte* pszText)
		{
			if (pszText != null)
			{
				for (int i = 0; i < aChars.Length; i++)
				{
					// Each character is written as its low byte; pszText needs room for
					// aChars.Length bytes.
					pszText[i] = (byte)aChars[i];
				}
			}
			else
			{
				_TextValue = new string(aChars);
			}
		}

		/// <summary>Shifts the characters of the template positions from nStart on by nCount template positions:
		/// nCount > 0 to the right (blanks open at nStart; false when a non-blank would fall off the end),
		/// nCount &lt; 0 to the left over the nCount template positions before nStart (blanks fill the end).</summary>
		public virtual unsafe bool _ScrollBuffer(int nStart, int nCount, byte* pszText)
		{
			char[] aChars = _GetBuffer(pszText);
			System.Collections.Generic.List<int> aBefore = new System.Collections.Generic.List<int>();
			System.Collections.Generic.List<int> aFrom = new System.Collections.Generic.List<int>();

			// Only input positions take part; literal positions keep their character. Mask "99-99"
			// gives input positions 0, 1, 3, 4, split into those before nStart and those from
			// nStart on.
			for (int i = 0; i < (int)nMaskLen; i++)
			{
				if (_IsTemplateChar(i))
				{
					(i < nStart ? aBefore : aFrom).Add(i);
				}
			}
			if (nCount > 0)
			{
				if (nCount > aFrom.Count)
				{
					nCount = aFrom.Count;
				}
				// A right shift fails, leaving the text unchanged, if any of the last nCount input
				// positions holds a non-blank. With "12-3 ", nStart 1 and nCount 1, position 4 is
				// blank, so the text becomes "1 -23".
				for (int i = aFrom.Count - nCount; i < aFrom.Count; i++)
				{
					if (aChars[aFrom[i]] != ' ')
					{
						return false;
					}
				}
				for (int i = aFrom.Count - 1; i >= nCount; i--)
				{
					aChars[aFrom[i]] = aChars[aFrom[i - nCount]];
				}
				for (int i = 0; i < nCount; i++)
				{
					aChars[aFrom[i]] = ' ';
				}
			}
			else if (nCount < 0)
			{
				int nLeft = -nCount;
				if (nLeft > aBefore.Count)
				{
					return false;
				}
				// The nLeft input positions just before nStart are joined to the front, so their
				// characters get overwritten. With "12-34", nStart 3 and nCount -1, positions 1,
				// 3, 4 take '3', '4', ' ' and the text becomes "13-4 ", deleting the '2'.
				aFrom.InsertRange(0, aBefore.GetRange(aBefore.Count - nLeft, nLeft));
				for (int i = 0; i < aFrom.Count; i++)
				{
					aChars[aFrom[i]] = i + nLeft < aFrom.Count ? aChars[aFrom[i + nLeft]] : ' ';
				}
			}
			_PutBuffer(aChars, pszText);
			return true;
		}

		/// <summary>Moves the nLen characters from position nFrom on to position nTo: the window may reach
		/// outside the text (blanks come in from there), what the characters leave is blank, and the mask's
		/// literal characters stay in place.</summary>
		public virtual unsafe bool _MoveBuffer(int nFrom, int nTo, int nLen, byte* pszText)
		{
			char[] aChars = _GetBuffer(pszText);
			int nMax = (int)nMaskLen;
			char[] aMoved = new char[System.Math.Max(0, nLen)];

			for (int i = 0; i < aMoved.Length; i++)
			{
				// Source positions outside 0..nMaskLen-1 read as blanks.
				aMoved[i] = nFrom + i >= 0 && nFrom + i < nMax ? aChars[nFrom + i] : ' ';
			}
			for (int i = System.Math.Max(0, nFrom); i < nFrom + aMoved.Length && i < nMax; i++)
			{
				aChars[i] = ' ';
			}
			for (int i = 0; i < aMoved.Length; i++)
			{
				if (nTo + i >= 0 && nTo + i < nMax)
				{
					aChars[nTo + i] = aMoved[i];
				}
			}
			// Literal positions are put back from the mask last, undoing anything the move wrote
			// over them.
			for (int i = 0; i < nMax; i++)
			{
				if (!_IsTemplateChar(i))
				{
					aChars[i] = cMask[i];
				}
			}
			_PutBuffer(aChars, pszText);
			return true;
		}

		public virtual bool _IsTemplateChar(int nPos)
		{
			string cMask;

			cMask = RT.SubStr(this.cMask, nPos + 1, 1);
			// Only X ! Y L 9 N # are input positions; ',' and '.' count as literals here even in
			// numeric masks.
			return RT.At2(cMask, "X!YL9N#") != 0u;
		}

		public virtual int _SetNextCursorPosition(int nStart)
		{
			do
			{
				// The cursor always moves at least one position. In "99-99" moving on from 1 skips
				// the literal at 2 and lands on 3; it stops at nMaskLen at most.
				nStart++;
			}
			while ((uint)nStart < nMaskLen && !_IsTemplateChar(nStart));
			if ((uint)nStart > nMaskLen)
			{
				nStart = (int)nMaskLen;
			}
			CursorPosition = nStart;
			return nStart;
		}

		public virtual int _SetPrevCursorPosition(int nStart)
		{
			do
			{
				// Moving back from 3 in "99-99" skips position 2 and lands on 1, and never goes
				// below 0.
				nStart--;
			}
			while (nStart >= 0 && !_IsTemplateChar(nStart));
			if (nStart < 0)
			{
				nStart = 0;
			}
			CursorPosition = nStart;
			return nStart;
		}

		public virtual __Usual NumericValue
		{
			get
			{
				string cValue;

				cValue = (string)RT.Unformat(TextValue, cPicture, "C");
				cValue = RT.AllTrim(cValue);
				// Thousands separators are dropped before Val.
				cValue = RT.StrTran(cValue, RT.Chr(nThousSep), "");
				return RT.Val(cValue);
			}
		}

		public override void Cut()
		{
			cSelection oSel;
			if (cPicture == "")
			{
				base.Cut();
			}
			else
			{
				oSel = Selection;
				if (oSel.Selected > 0)
				{
					Copy();
					// With a picture, the selection is copied and then removed by shifting the
					// later input characters left over it; a failed shift only beeps.
					if (!_ScrollBuffer(oSel.Start + oSel.Selected, -oSel.Selected, null))
					{
						_Beep();
					}
				}
			}
		}

		public virtual int DataType
		{
			get { return nDataType; }
		}

		public virtual __Usual DateValue
		{
			get
			{
				string cValue;

				cValue = RT.AllTrim(TextValue);
				// Blanks become zeros so a partly filled date still parses.
				cValue = RT.StrTran(cValue, " ", "0");
				return RT.Unformat(cValue, cPicture, "D");
			}
		}

		public override int Dispatch(cEvent oEvent)
		{
			if (cPicture != "")
			{
				// With a picture, cut and paste messages go through the masked Cut and Paste, and
				// returning 0 keeps the base handler from also editing the text.
				switch (oEvent.uMsg)
				{
					case WM_CUT:
						Cut();
						return 0;
					case WM_PASTE:
						Paste();
						return 0;
				}
			}
			return base.Dispatch(oEvent);
		}

		public override unsafe bool EndWindow()
		{
			cEvent oEvent;

			// With lExistingEdit set, only the destroy handling runs, on a WM_DESTROY event built
			// here, and base.EndWindow is not called.
			if (lExistingEdit)
			{
				oEvent = new cEvent();
				oEvent.hWnd = (void*)hWnd;
				oEvent.uMsg = WM_DESTROY;
				oEvent.oWindow = this;
				OnDestroy(oEvent);
				return true;
			}
			return base.EndWindow();
		}

		public virtual __Usual LogicalValue
		{
			get { return RT.Unformat(TextValue, cPicture, "L"); }
		}

		public override unsafe int OnKeyChar(cKeyEvent oEvent)
		{
			string cKey;
			int nStart, nEnd;
			int nFind;
			int nLen, nRjsLen;
			cSelection selText;
			int nKey;

			if (cPicture == "" || ReadOnly)
			{
				return base.OnKeyChar(oEvent);
			}
			// Backspace is handled in OnKeyDown, so its character message is swallowed here.
			if (oEvent.KeyCode == VK_BACK)
			{
				return 0;
			}
			nKey = (int)oEvent.ASCIIChar;

			// Ctrl+X, Ctrl+C and Ctrl+V reach the base handler, which produces the cut, copy and
			// paste messages handled by Dispatch.
			if (nKey == CTRL_X || nKey == CTRL_C || nKey == CTRL_V)
			{
				return base.OnKeyChar(oEvent);
			}

			selText = Selection;
			// Typing on a literal position first moves to the next input position.
			if (!_IsTemplateChar(selText.Start))
			{
				selText.Start = _SetNextCursorPosition(selText.Start);
			}
			if (_CanAcceptChar(selText.Start, ref nKey))
			{
				// Over a selection of more than one character, the text after the selection is
				// pulled left to just past the typed character.
				if (selText.Selected > 1)
				{
					_MoveBuffer(selText.Finish, selText.Start + 1, TextLength, null);
				}
				else if (selText.Selected <= 0)
				{
					// Insert mode is forced on or off by InsertModeOverride, otherwise follows the
					// Insert key's toggle state; in insert mode the input characters from the
					// cursor shift right by one.
					if (InsertModeOverride == INSERT_ON || (InsertModeOverride != INSERT_OFF && GuiFunctions.IsKeyToggled(VK_INSERT)))
					{
						_ScrollBuffer(selText.Start, 1, null);
					}
				}
				// Selecting the one character at the cursor and replacing it writes the key in
				// overwrite fashion.
				selText.Finish = selText.Start + 1;
				Selection = selText;
				SelectedText = RT.Chr((uint)nKey);
				_SetNextCursorPosition(selText.Start);
				Modified = true;
				return 0;
			}
			else
			{
				cKey = RT.Chr((uint)nKey);
				// A rejected key may be a literal of the mask: locale separators are mapped back
				// to the mask's '.' and ',' so they can be found.
				if (nDataType == UsualTypeLong || nDataType == UsualTypeFloat)
				{
					if (nKey == (int)nDecSep)
					{
						cKey = ".";
					}
					else if (nKey == (int)nThousSep)
					{
						cKey = ",";
					}
				}
				// Search starts at the selection start; a nonzero result is taken as 1-based and
				// made 0-based below.
				nFind = (int)RT.At3(cKey, cMask, (uint)selText.Start);
				if (nFind > 0)
				{
					nFind--;
					if (selText.Selected > 0)
					{
						// The selected part before the found literal is removed by shifting the
						// text before the selection right over it, with blanks coming in at the
						// front.
						nRjsLen = (int)(RT.Min(selText.Finish, nFind) - selText.Start);
						if (nRjsLen > 0)
						{
							nStart = selText.Start + nRjsLen;
							nEnd = -nRjsLen;
							_MoveBuffer(nEnd, 0, nStart, null);
						}
						// The selected part after the literal is removed by pulling the rest of
						// the text left to just past the literal.
						nRjsLen = (int)(selText.Finish - RT.Max(selText.Start, nFind + 1));
						if (nRjsLen > 0)
						{
							nStart = TextLength - selText.Finish + nRjsLen;
							_MoveBuffer(selText.Finish, nFind + 1, nStart, null);
						}
					}
					nEnd = nFind;
					byte* pszText = (byte*)RT.StringAlloc(TextValue);
					nStart = 0;
					// Right-justifies the entry before the literal: trailing blanks and literals
					// are counted into nStart, then the run back to an earlier copy of the key or
					// the start is moved right by that count. With mask "999.99" and text "12 .
					// ", typing '.' at 2 gives nFind 3, nStart 1, and the text " 12.  ".
					while (nEnd > 0 && (pszText[nEnd - 1] == 32 || !_IsTemplateChar(nEnd - 1)))
					{
						nEnd--;
						nStart++;
					}
					if (nStart > 0)
					{
						nLen = 0;
						while (nEnd > 0 && pszText[nEnd - 1] != nKey)
						{
							nEnd--;
							nLen++;
						}
						_MoveBuffer(nEnd, nEnd + nStart, nLen, null);
					}
					RT.MemFree(pszText);
					// The cursor ends just past the found literal.
					_SetNextCursorPosition(nFind);
					Modified = true;
					return 0;
				}
				else
				{
					_Beep();
					return 0;
				}
			}
		}

		public override int OnKeyDown(cKeyEvent oEvent)
		{
			uint nVk;
			cSelection sel;
			int nLen;

			nVk = oEvent.KeyCode;
			if (cPicture == "" || ReadOnly)
			{
				return _Default(oEvent);
			}
			else if (nVk == VK_LEFT || nVk == VK_UP)
			{
				// Without Shift, arrows jump over literals; with Shift they go to the default
				// handling so the selection can grow.
				if (!GuiFunctions.IsKeyPressed(VK_SHIFT))
				{
					_SetPrevCursorPosition(CursorPosition);
					return 0;
				}
			}
			else if (nVk == VK_RIGHT || nVk == VK_DOWN)
			{
				if (!GuiFunctions.IsKeyPressed(VK_SHIFT))
				{
					_SetNextCursorPosition(CursorPosition);
					return 0;
				}
			}
			else if (nVk == VK_DELETE)
			{
				sel = Selection;
				// Delete removes the selection, or one character, by shifting later input
				// characters left; at or past the mask end it only beeps.
				nLen = (int)RT.Max(1, sel.Selected);
				if ((uint)sel.Start < nMaskLen && _ScrollBuffer(sel.Start + nLen, -nLen, null))
				{
					CursorPosition = sel.Start;
					Modified = true;
				}
				else
				{
					_Beep();
				}
				return 0;
			}
			else if (nVk == VK_BACK)
			{
				sel = Selection;
				if (sel.Selected > 0)
				{
					// Delete characters and shift the remaining ones as necessary
					if ((uint)sel.Start < nMaskLen && _ScrollBuffer(sel.Start + sel.Selected, -sel.Selected, null))
					{
						CursorPosition = sel.Start;
						Modified = true;
					}
				}
				else if (sel.Start > 0 && _ScrollBuffer(sel.Start, -(int)RT.Max(1, sel.Selected), null))
				{
					// Delete the character to the left of the cursor and shift the remaining ones to the left
					CursorPosition = sel.Start - 1;
					Modified = true;
				}
				else
				{
					_Beep();
				}
				return 0;
			}
			return _Default(oEvent);
		}

		public override string TextValue
		{
			set
			{
				// Text set directly makes the control a string control, so Value later returns
				// text.
				nDataType = UsualTypeString;
				_TextValue = value;
			}
		}

		public override unsafe void Paste()
		{
			string cClip;
			uint nIdx;
			uint nLen;
			cSelection sel;

			if (cPicture == "")
			{
				base.Paste();
			}
			else
			{
				cClip = ClipboardText;
				if (RT.Empty(cClip))
				{
					_Beep();
				}
				else
				{
					// The paste is built in a copy of the text and written to the control once at
					// the end; when a character is rejected the copy is freed and the control
					// keeps its text.
					byte* pszText = (byte*)RT.StringAlloc(TextValue);
					sel = Selection;
					nIdx = 1;
					nLen = (uint)cClip.Length;
					while ((uint)sel.Start < nMaskLen)
					{
						// nIdx is 1-based into the clipboard text.
						int key = (int)RT.Asc(RT.SubStr(cClip, nIdx, 1));
						// Literal positions that the character doesn't match are skipped; an input
						// position that rejects it ends the paste.
						while ((uint)sel.Start < nMaskLen && !_CanAcceptChar(sel.Start, ref key) && !_IsTemplateChar(sel.Start))
						{
							sel.Start++;
						}
						if ((uint)sel.Start >= nMaskLen || !_CanAcceptChar(sel.Start, ref key))
						{
							RT.MemFree(pszText);
							_Beep();
							return;
						}
						else
						{
							if (sel.Selected == 0)
							{
								// Without a selection, room is first opened by shifting right by
								// the smaller of the mask positions left and the clipboard
								// characters left; after that the selection is widened to the mask
								// end.
								if (!_ScrollBuffer(sel.Start, (int)RT.Min(nMaskLen - (uint)sel.Start, nLen - nIdx + 1), pszText))
								{
									_Beep();
									RT.MemFree(pszText);
									return;
								}
								sel.Finish = (int)nMaskLen;
							}
							pszText[sel.Start] = (byte)key;
							nIdx++;
							if (nIdx > nLen)
							{
								break;
							}
							sel.Start++;
						}
					}
					_TextValue = RT.Psz2String((__Psz)pszText);
					RT.MemFree(pszText);
					Modified = true;
				}
			}
		}

		public virtual string Picture
		{
			get { return cPicture; }
			set
			{
				int nPos;

				value = RT.AllTrim(value);
				cPicture = value;
				// A picture starting with "@" keeps only the part after its first space as the
				// mask: "@R 999-999" yields "999-999"; with no space there is no mask. cPicture
				// still holds the whole picture.
				if (!RT.Empty(value) && RT.Left(value, 1) == "@")
				{
					nPos = (int)RT.At2(" ", value);
					if (nPos > 0)
					{
						value = RT.Right(value, (uint)(value.Length - nPos));
					}
					else
					{
						value = "";
					}
				}

				// An empty mask lifts the text limit and clears the text.
				if (RT.Empty(value))
				{
					cMask = "";
					nMaskLen = 0;
					TextLimit = 0;
					base.TextValue = "";
				}
				else
				{
					cMask = value;
					nMaskLen = (uint)value.Length;
					TextLimit = (int)nMaskLen;
					// Writing Value back to itself reformats the current value with the new
					// picture.
					Value = Value;
				}
			}
		}

		public virtual __Usual Value
		{
			get
			{
				// The getter converts by the type recorded by the last Value set or TextValue set.
				if (nDataType == UsualTypeLong || nDataType == UsualTypeFloat)
				{
					return NumericValue;
				}
				else if (nDataType == UsualTypeDate)
				{
					return DateValue;
				}
				else if (nDataType == UsualTypeLogic)
				{
					return LogicalValue;
				}
				else if (cPicture != "")
				{
					return RT.Unformat(TextValue, cPicture, "C");
				}
				return TextValue;
			}
			set
			{
				nDataType = (int)RT.UsualType(value);
				if (cPicture != "")
				{
					if (RT.IsString(value) && nMaskLen != 0)
					{
						// Strings are padded to the mask length so Transform fills every position.
						value = RT.PadR(__Usual.ToObject(value), nMaskLen);
					}
					base.TextValue = RT.Transform(value, cPicture);
				}
				else
				{
					base.TextValue = RT.AsString(value);
				}
			}
		}
	}
}
