/*
 * Wraps a horizontal trackbar. Each property reads or writes the control by sending it a TBM_
 * message, and the scroll messages the control raises go on to the owner as slider-change events.
 */
namespace CalvaVex.Classmate
{
	using System.Runtime.InteropServices;
	using Vulcan;

	/// <summary>Wrapper class for a horizontal Win32 trackbar ("msctls_trackbar32"). Moving it reaches the
	/// owner's OnSliderChange.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cHorizontalSlider : cControl
	{
		private const uint TBM_GETPOS = 0x0400;
		private const uint TBM_GETRANGEMIN = 0x0401;
		private const uint TBM_GETRANGEMAX = 0x0402;
		private const uint TBM_SETPOS = 0x0405;
		private const uint TBM_SETRANGEMIN = 0x0407;
		private const uint TBM_SETRANGEMAX = 0x0408;
		private const uint TBM_SETTICFREQ = 0x0414;
		private const uint TBM_SETPAGESIZE = 0x0415;
		private const uint TBM_GETPAGESIZE = 0x0416;

		protected int nTickFrequency = 1;

		/// <summary>oOwner, nID, oPoint, oDimension, cText, kStyle, kExStyle</summary>
		public cHorizontalSlider(params __Usual[] args) : base(args)
		{
		}

		protected override string _ClassName
		{
			get { return "msctls_trackbar32"; }
		}

		protected override uint _DefaultStyle
		{
			get { return 0x50010001u; }   // WS_CHILD | WS_VISIBLE | WS_TABSTOP | TBS_HORZ | TBS_AUTOTICKS
		}

		/// <exclude />
		public override int _ProcessScrollMsg(cEvent oEvent)
		{
			// Each scroll notification becomes a cSliderChangeEvent that wraps the raw event, and
			// the owner's answer is returned as the result.
			return oParent.OnSliderChange(new cSliderChangeEvent(new __Usual[] { oEvent }));
		}

		public virtual int Position
		{
			get { return SendMessage(TBM_GETPOS, 0, 0); }
			// wParam 1 asks the control to redraw at the new position.
			set { SendMessage(TBM_SETPOS, 1, value); }
		}

		public virtual cRange Range
		{
			get { return new cRange(SendMessage(TBM_GETRANGEMIN, 0, 0), SendMessage(TBM_GETRANGEMAX, 0, 0)); }
			set
			{
				// Only the second message has its redraw flag set (wParam 1), so the minimum is
				// set without a repaint and the maximum repaints once.
				SendMessage(TBM_SETRANGEMIN, 0, value.Min);
				SendMessage(TBM_SETRANGEMAX, 1, value.Max);
			}
		}

		public virtual int PageSize
		{
			get { return SendMessage(TBM_GETPAGESIZE, 0, 0); }
			set { SendMessage(TBM_SETPAGESIZE, 0, value); }
		}

		public virtual int TickFrequency
		{
			// Returns the last value set here, starting at 1, rather than asking the control.
			get { return nTickFrequency; }
			set
			{
				nTickFrequency = value;
				SendMessage(TBM_SETTICFREQ, value, 0);
			}
		}
	}
}
