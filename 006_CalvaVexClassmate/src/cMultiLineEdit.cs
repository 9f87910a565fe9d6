/*
 * Wraps the Windows multiline edit control's messages, each member sending a single message or,
 * for line length, two, so callers can read lines and positions, scroll by line, page or count,
 * and set tab stops. All state stays in the control.
 */
namespace CalvaVex.Classmate
{
	using System;
	using System.Runtime.InteropServices;
	using Vulcan;
	using RT = VulcanRTFuncs.Functions;

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cMultiLineEdit : cSingleLineEdit
	{
		private const uint EM_SCROLL = 0x00B5;
		private const uint EM_LINESCROLL = 0x00B6;
		private const uint EM_GETLINECOUNT = 0x00BA;
		private const uint EM_LINEINDEX = 0x00BB;
		private const uint EM_LINELENGTH = 0x00C1;
		private const uint EM_LINEFROMCHAR = 0x00C9;
		private const uint EM_SETTABSTOPS = 0x00CB;
		private const uint EM_GETFIRSTVISIBLELINE = 0x00CE;

		private const int SB_LINEUP = 0;
		private const int SB_LINEDOWN = 1;
		private const int SB_PAGEUP = 2;
		private const int SB_PAGEDOWN = 3;

		/// <summary>oOwner, nID, oPoint, oDimension, cText, kStyle, kExStyle</summary>
		public cMultiLineEdit(params __Usual[] args) : base(args)
		{
		}

		protected override uint _DefaultStyle
		{
			get { return 0x50A11044u; }   // WS_CHILD | WS_VISIBLE | WS_TABSTOP | WS_BORDER | WS_VSCROLL | ES_MULTILINE | ES_AUTOVSCROLL | ES_WANTRETURN
		}

		public virtual int FirstVisibleLine
		{
			get { return SendMessage(EM_GETFIRSTVISIBLELINE, 0, 0); }
		}

		public virtual int ScrollHorizontal(int nChars)
		{
			// EM_LINESCROLL takes horizontal characters in wParam and vertical lines in lParam.
			return SendMessage(EM_LINESCROLL, nChars, 0);
		}

		public virtual int LineDown()
		{
			// The low word of EM_SCROLL's result is the number of lines scrolled.
			return RT.LoWord((uint)SendMessage(EM_SCROLL, SB_LINEDOWN, 0));
		}

		public virtual int GetLineFromCharPos(int nCharPos)
		{
			return SendMessage(EM_LINEFROMCHAR, nCharPos, 0);
		}

		public virtual int GetLineIndex(int nLineNo)
		{
			return SendMessage(EM_LINEINDEX, nLineNo, 0);
		}

		public virtual int GetLineLength(int nLine)
		{
			// EM_LINELENGTH takes a character index, not a line number, so the line's first
			// character index is looked up first.
			return SendMessage(EM_LINELENGTH, SendMessage(EM_LINEINDEX, nLine, 0), 0);
		}

		public virtual int LineCount
		{
			get { return SendMessage(EM_GETLINECOUNT, 0, 0); }
		}

		public virtual int LineUp()
		{
			return RT.LoWord((uint)SendMessage(EM_SCROLL, SB_LINEUP, 0));
		}

		public virtual int PageDown()
		{
			return RT.LoWord((uint)SendMessage(EM_SCROLL, SB_PAGEDOWN, 0));
		}

		public virtual int PageUp()
		{
			return RT.LoWord((uint)SendMessage(EM_SCROLL, SB_PAGEUP, 0));
		}

		public virtual int ScrollVertical(int nLines)
		{
			return SendMessage(EM_LINESCROLL, 0, nLines);
		}

		public virtual unsafe __Array TabStops
		{
			set
			{
				uint nCount;
				uint[] aTabStops;

				nCount = RT.ALen(value);
				aTabStops = new uint[nCount];
				for (int i = 0; i < nCount; i++)
				{
					aTabStops[i] = (uint)value.__GetElement(i);
				}
				// The array is pinned only for the synchronous send. The edit control doesn't
				// redraw on new tab stops, hence the Repaint.
				fixed (uint* pTabStops = aTabStops)
				{
					SendMessage(EM_SETTABSTOPS, (int)nCount, (int)(IntPtr)pTabStops);
				}
				Repaint();
			}
		}
	}
}
