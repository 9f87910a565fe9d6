namespace CalvaVex.Classmate
{
	using System;
	using System.Runtime.InteropServices;
	using Vulcan;
	using RT = VulcanRTFuncs.Functions;

	/// <summary>Wrapper class for a Win32 scroll bar control ("ScrollBar"). Moving it reaches the owner's
	/// OnScrollBarChange; the owner's default handler moves it to the event's ToPosition.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cScrollBar : cControl
	{
		private const uint SBM_SETPOS = 0x00E0;
		private const uint SBM_GETPOS = 0x00E1;
		private const uint SBM_SETRANGE = 0x00E2;
		private const uint SBM_SETSCROLLINFO = 0x00E9;
		private const uint SIF_PAGE = 0x0002;

		protected cRange oRange = new cRange(0, 100);
		protected int nPageSize;

		/// <summary>oOwner, nID, oPoint, oDimension, cText, kStyle, kExStyle</summary>
		public cScrollBar(params __Usual[] args) : base(args)
		{
		}

		protected override string _ClassName
		{
			get { return "SCROLLBAR"; }
		}

		protected override uint _DefaultStyle
		{
			get { return 0x50000000u; }   // WS_CHILD | WS_VISIBLE | SBS_HORZ
		}

		/// <exclude />
		public override int _ProcessScrollMsg(cEvent oEvent)
		{
			return oParent.OnScrollBarChange(new cScrollBarChangeEvent(new __Usual[] { oEvent }));
		}

		public virtual int Position
		{
			get { return SendMessage(SBM_GETPOS, 0, 0); }
			set { SendMessage(SBM_SETPOS, value, 1); }
		}

		public virtual cRange Range
		{
			get { return oRange; }
			set
			{
				oRange = value;
				SendMessage(SBM_SETRANGE, value.Min, value.Max);
			}
		}

		public virtual unsafe int PageSize
		{
			get { return nPageSize; }
			set
			{
				nPageSize = value;
				// SCROLLINFO: cbSize, fMask, nMin, nMax, nPage, nPos, nTrackPos
				uint* pInfo = (uint*)RT.MemAlloc(28);
				pInfo[0] = 28;
				pInfo[1] = SIF_PAGE;
				pInfo[4] = (uint)value;
				SendMessage(SBM_SETSCROLLINFO, 1, (int)(IntPtr)pInfo);
				RT.MemFree(pInfo);
			}
		}
	}

	/// <summary>A horizontal scroll bar control (SBS_HORZ).</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cHorizontalScrollBar : cScrollBar
	{
		public cHorizontalScrollBar(params __Usual[] args) : base(args)
		{
		}
	}

	/// <summary>A vertical scroll bar control (SBS_VERT).</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cVerticalScrollBar : cScrollBar
	{
		public cVerticalScrollBar(params __Usual[] args) : base(args)
		{
		}

		protected override uint _DefaultStyle
		{
			get { return 0x50000001u; }   // WS_CHILD | WS_VISIBLE | SBS_VERT
		}
	}
}
