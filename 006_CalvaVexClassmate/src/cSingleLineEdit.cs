/*
 * Wraps a standard Win32 edit control, where each undo, clipboard, margin, limit, selection and
 * read-only member sends one edit message to the window. Edit notifications arriving in command
 * messages are forwarded to the parent. Typed characters get an insert/overwrite switch through
 * InsertModeOverride, and the dialog-code handler leaves Escape and plain Tab to the dialog.
 */
using Vulcan;
using Vulcan.VO;
using RT = VulcanRTFuncs.Functions;
using Win32 = VeltaTro.Functions;
using GuiFunctions = CalvaVex_Classmate_Gui.Functions;

namespace CalvaVex.Classmate
{
	public unsafe class cSingleLineEdit : cTextControl
	{
		private const uint EN_SETFOCUS = 0x0100;
		private const uint EN_KILLFOCUS = 0x0200;
		private const uint EN_CHANGE = 0x0300;
		private const uint WM_KEYDOWN = 0x0100;
		private const uint WM_CUT = 0x0300;
		private const uint WM_COPY = 0x0301;
		private const uint WM_PASTE = 0x0302;
		private const uint WM_CLEAR = 0x0303;
		private const uint EM_SETSEL = 0x00B1;
		private const uint EM_GETMODIFY = 0x00B8;
		private const uint EM_SETMODIFY = 0x00B9;
		private const uint EM_REPLACESEL = 0x00C2;
		private const uint EM_LIMITTEXT = 0x00C5;
		private const uint EM_CANUNDO = 0x00C6;
		private const uint EM_UNDO = 0x00C7;
		private const uint EM_SETPASSWORDCHAR = 0x00CC;
		private const uint EM_EMPTYUNDOBUFFER = 0x00CD;
		private const uint EM_GETFIRSTVISIBLELINE = 0x00CE;
		private const uint EM_SETREADONLY = 0x00CF;
		private const uint EM_SETMARGINS = 0x00D3;
		private const uint EM_GETMARGINS = 0x00D4;
		private const uint EM_GETLIMITTEXT = 0x00D5;
		private const int EC_LEFTMARGIN = 0x0001;
		private const int EC_RIGHTMARGIN = 0x0002;
		private const uint ES_READONLY = 0x0800;
		private const uint VK_TAB = 0x09;
		private const uint VK_CONTROL = 0x11;
		private const uint VK_ESCAPE = 0x1B;
		private const uint VK_INSERT = 0x2D;
		private const int InsertModeOn = 1;
		private const int InsertModeOff = 2;

		/// <summary>
		/// InsertModeOn forces insertion and InsertModeOff forces overwrite; any other value
		/// follows the toggle state of the Insert key.
		/// </summary>
		public int InsertModeOverride;

		/// <summary>oOwner, nID, oPoint, oDimension, cText, kStyle, kExStyle</summary>
		public cSingleLineEdit(params __Usual[] args) : base(args)
		{
		}

		protected override string _ClassName
		{
			get { return "EDIT"; }
		}

		protected override uint _DefaultStyle
		{
			get { return 0x50810080u; }   // WS_CHILD | WS_VISIBLE | WS_TABSTOP | WS_BORDER | ES_AUTOHSCROLL
		}

		public override int _ProcessCommandMsg(cEvent oEvent)
		{
			// The notification code arrives in the high word of wParam.
			uint iCode = RT.HiWord(oEvent.wParam);
			int iRet;

			if (iCode == EN_CHANGE)
			{
				iRet = oParent.OnEditChange(new cControlEvent(new __Usual[] { oEvent }));
			}
			else if (iCode == EN_KILLFOCUS || iCode == EN_SETFOCUS)
			{
				// The bool tells the parent whether focus was gained (true) or lost (false).
				iRet = oParent.OnControlFocusChange(new cControlFocusChangeEvent(new __Usual[] { oEvent, iCode == EN_SETFOCUS }));
			}
			else
			{
				iRet = base._ProcessCommandMsg(oEvent);
			}
			return iRet;
		}

		public virtual void Clear()
		{
			SendMessage(WM_CLEAR, 0, 0);
		}

		public virtual bool CanUndo
		{
			get
			{
				int iRet = SendMessage(EM_CANUNDO, 0, 0);
				return iRet != 0;
			}
		}

		public virtual void ClearUndoBuffer()
		{
			SendMessage(EM_EMPTYUNDOBUFFER, 0, 0);
		}

		public virtual bool Modified
		{
			get
			{
				int iRet = SendMessage(EM_GETMODIFY, 0, 0);
				return iRet != 0;
			}
			set
			{
				int iFlag = value ? 1 : 0;
				SendMessage(EM_SETMODIFY, iFlag, 0);
			}
		}

		public virtual void Copy()
		{
			SendMessage(WM_COPY, 0, 0);
		}

		public virtual int CursorPosition
		{
			get
			{
				cSelection oSel = base.Selection;
				return oSel.Start;
			}
			set
			{
				cSelection oPos;
				// An empty selection at one index just places the caret there.
				oPos = new cSelection(new __Usual[] { value, value });
				Selection = oPos;
			}
		}

		public virtual void Cut()
		{
			SendMessage(WM_CUT, 0, 0);
		}

		public virtual int FirstVisibleChar
		{
			get
			{
				int iRet;
				// For a single-line edit, EM_GETFIRSTVISIBLELINE yields the index of the first
				// visible character rather than a line.
				iRet = SendMessage(EM_GETFIRSTVISIBLELINE, 0, 0);
				return iRet;
			}
		}

		public virtual cDimension Margins
		{
			get
			{
				// The low word is the left margin, returned as Width, and the high word is the
				// right margin, returned as Height; the setter packs them the same way for both
				// sides, cutting each to 16 bits.
				uint iVal = (uint)SendMessage(EM_GETMARGINS, 0, 0);
				cDimension oDim = new cDimension(new __Usual[] { RT.LoWord(iVal), RT.HiWord(iVal) });
				return oDim;
			}
			set
			{
				ushort iWidth = (ushort)value.Width;
				ushort iHeight = (ushort)value.Height;
				SendMessage(EM_SETMARGINS, EC_LEFTMARGIN | EC_RIGHTMARGIN, Win32.MAKELPARAM(iWidth, iHeight));
			}
		}

		public virtual bool Undo()
		{
			int iRet;
			iRet = SendMessage(EM_UNDO, 0, 0);
			return iRet != 0;
		}

		public virtual unsafe string SelectedText
		{
			get
			{
				cSelection oRet;
				ushort iLen;
				oRet = base.Selection;
				iLen = (ushort)(oRet.Finish - oRet.Start);
				if (iLen < 1)
				{
					return "";
				}
				// Start is zero-based while SubStr takes a 1-based position, hence the + 1: a
				// selection of 2..5 yields SubStr(text, 3, 3), the characters at indices 2 to 4.
				return RT.SubStr(new __Usual[] { TextValue, oRet.Start + 1, iLen });
			}
			set
			{
				__Psz pText;
				string cText = value + "\0";

				// The control gets a null-terminated unmanaged copy, freed once the synchronous
				// SendMessage returns; wParam 1 makes the replacement undoable.
				pText = RT.StringAlloc(cText);
				SendMessage(EM_REPLACESEL, 1, (int)(uint)pText);
				RT.MemFree((void*)pText);
			}
		}

		public virtual int TextLimit
		{
			get
			{
				return SendMessage(EM_GETLIMITTEXT, 0, 0);
			}
			set
			{
				SendMessage(EM_LIMITTEXT, value, 0);
			}
		}

		public override int OnContextMenu(cEvent oEvent)
		{
			if (ContextMenu == null)
			{
				return _Default(oEvent);
			}
			// No OnContextMenu(), but we still call DefWindowProc()
			// so that lParam position info is used
			int iRet;
			iRet = Win32.DefWindowProc(oEvent.hWnd, oEvent.uMsg, oEvent.wParam, oEvent.lParam);
			return iRet;
		}

		public override unsafe int OnGetDlgCode(cEvent oEvent)
		{
			if (oEvent.lParam != 0)
			{
				_winMSG* pMsg = (_winMSG*)oEvent.lParam;
				// && binds tighter than ||, so this matches Escape, or Tab without Ctrl; returning
				// 0 lets the dialog take these keys, while Ctrl+Tab and all other keys go to the
				// base handler.
				if (pMsg->message == WM_KEYDOWN && (pMsg->wParam == VK_ESCAPE || pMsg->wParam == VK_TAB && !GuiFunctions.IsKeyPressed(VK_CONTROL)))
				{
					return 0;
				}
			}
			return base.OnGetDlgCode(oEvent);
		}

		public override int OnKeyChar(cKeyEvent oEvent)
		{
			int iVal = (int)oEvent.ASCIIChar;
			// Only printable characters in a writable control with no selection are adjusted; with
			// text selected, the typed character replaces the selection as usual.
			if (iVal >= 32 && !ReadOnly)
			{
				cSelection oSel = base.Selection;

				if (oSel.Start == oSel.Finish)
				{
					if (InsertModeOverride == InsertModeOn || InsertModeOverride != InsertModeOff && GuiFunctions.IsKeyToggled(VK_INSERT))
					{
						// Leaving the selection empty inserts; selecting the next character makes
						// the typed one overwrite it.
						oSel.Finish = oSel.Start;
					}
					else
					{
						oSel.Finish = oSel.Start + 1;
					}

					Selection = oSel;
				}
			}
			return base.OnKeyChar(oEvent);
		}

		public virtual string PasswordChar
		{
			set
			{
				// Only the code of the first character of the string is sent.
				int iVal = (int)RT.Asc(value);
				SendMessage(EM_SETPASSWORDCHAR, iVal, 0);
			}
		}

		public virtual void Paste()
		{
			SendMessage(WM_PASTE, 0, 0);
		}

		public virtual bool ReadOnly
		{
			get
			{
				// Read from the window style, which EM_SETREADONLY in the setter changes.
				uint iStyle = WindowStyle;
				bool lRet = (iStyle & ES_READONLY) == ES_READONLY;
				return lRet;
			}
			set
			{
				int iFlag = value ? 1 : 0;
				SendMessage(EM_SETREADONLY, iFlag, 0);
			}
		}

		public override cSelection Selection
		{
			set
			{
				// Only the setter is overridden; reading Selection still uses the inherited
				// getter.
				SendMessage(EM_SETSEL, value.Start, value.Finish);
			}
		}
	}
}
