using System;
using System.Runtime.InteropServices;
using Vulcan;

namespace CalvaVex.Classmate
{
	/// <summary>A window's own scroll bar (WS_HSCROLL: SB_HORZ, WS_VSCROLL: SB_VERT), which is no child
	/// window: its range, position and page are the window's (Set/GetScroll*); its WM_HSCROLL/WM_VSCROLL
	/// come to the window with lParam 0 (OnScrollBarChange, IsWindowScroll).</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public unsafe class cWindowScrollBar : cScrollBar
	{
		protected int nBar;

		public cWindowScrollBar(cWindow oOwner, int nBar)
		{
			this.oParent = oOwner;
			this.nBar = nBar;
			VeltaTro.Functions.SetScrollRange(oOwner.Handle(0), nBar, oRange.Min, oRange.Max, false);
		}

		public override int Position
		{
			get { return VeltaTro.Functions.GetScrollPos(oParent.Handle(0), nBar); }
			set { VeltaTro.Functions.SetScrollPos(oParent.Handle(0), nBar, value, true); }
		}

		public override cRange Range
		{
			get { return oRange; }
			set
			{
				oRange = value;
				VeltaTro.Functions.SetScrollRange(oParent.Handle(0), nBar, value.Min, value.Max, true);
			}
		}

		public override int PageSize
		{
			get { return nPageSize; }
			set
			{
				nPageSize = value;
				// SCROLLINFO: cbSize, fMask (SIF_PAGE), nMin, nMax, nPage, nPos, nTrackPos
				uint* pInfo = stackalloc uint[7];
				pInfo[0] = 28; pInfo[1] = 0x0002u; pInfo[4] = (uint)value;
				VeltaTro.Functions.SetScrollInfo(oParent.Handle(0), nBar, pInfo, true);
			}
		}

		public override bool Show(int nShowState)
		{
			return VeltaTro.Functions.ShowScrollBar(oParent.Handle(0), nBar, nShowState != 0);
		}

		public override bool Hide()
		{
			return VeltaTro.Functions.ShowScrollBar(oParent.Handle(0), nBar, false);
		}
	}
}
