/*
 * Wraps a native month-calendar window and moves dates between it and runtime date values through
 * small unmanaged buffers passed with SendMessage. While the window handle exists, SelectedDate
 * and Selection read the live control. Destroy first copies both into dSelected and aSelected, so
 * the getters still answer after the handle is gone. One notify code is passed to the owner's
 * OnMonthCalendarDateSelect, and all other codes go to the base class.
 */
namespace CalvaVex.Classmate
{
	using System;
	using System.Runtime.InteropServices;
	using Vulcan;

#pragma warning disable 1591

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public partial class cMonthCalendar : cControl
	{
		/// <summary>
		/// Written only by Destroy, and returned by SelectedDate when hWnd is zero.
		/// </summary>
		protected __VODate dSelected;
		/// <summary>
		/// Written only by Destroy, and returned by Selection when hWnd is zero.
		/// </summary>
		protected __Array aSelected;

		/// <summary>oOwner, nID, oPoint, oDimension, cText, kStyle, kExStyle</summary>
		public cMonthCalendar(params __Usual[] args) : base(args)
		{
		}

		protected override string _ClassName
		{
			get { return "SysMonthCal32"; }
		}

		protected override uint _DefaultStyle
		{
			get { return 0x50010000u; }   // WS_CHILD | WS_VISIBLE | WS_TABSTOP
		}

		/// <summary>
		/// Builds the date from year, month and day only, so any time fields in the buffer are
		/// ignored.
		/// </summary>
		private static unsafe __VODate _Date(Vulcan.VO._WINSYSTEMTIME* pTime)
		{
			return VulcanRTFuncs.Functions.ConDate(pTime->wYear, pTime->wMonth, pTime->wDay);
		}

		/// <summary>
		/// Writes only year, month and day. The other fields of the buffer are not set here.
		/// </summary>
		private static unsafe void _SetDate(Vulcan.VO._WINSYSTEMTIME* pTime, __VODate dDate)
		{
			pTime->wYear = (ushort)VulcanRTFuncs.Functions.Year(dDate);
			pTime->wMonth = (ushort)VulcanRTFuncs.Functions.Month(dDate);
			pTime->wDay = (ushort)VulcanRTFuncs.Functions.Day(dDate);
		}

		/// <summary>The selected date (MCM_GETCURSEL/MCM_SETCURSEL).</summary>
		public virtual unsafe __VODate SelectedDate
		{
			get
			{
				if (hWnd == IntPtr.Zero)
				{
					return dSelected;
				}
				// The unmanaged buffer is passed as an int lParam, converted, and then freed
				// before the date is returned.
				Vulcan.VO._WINSYSTEMTIME* pTime = (Vulcan.VO._WINSYSTEMTIME*)VulcanRTFuncs.Functions.MemAlloc((uint)sizeof(Vulcan.VO._WINSYSTEMTIME));
				SendMessage(0x1001, 0, (int)(IntPtr)pTime);
				__VODate dDate = _Date(pTime);
				VulcanRTFuncs.Functions.MemFree(pTime);
				return dDate;
			}
			// Unlike the getter, this sends straight to the window and leaves dSelected alone.
			set
			{
				Vulcan.VO._WINSYSTEMTIME* pTime = (Vulcan.VO._WINSYSTEMTIME*)VulcanRTFuncs.Functions.MemAlloc((uint)sizeof(Vulcan.VO._WINSYSTEMTIME));
				_SetDate(pTime, value);
				SendMessage(0x1002, 0, (int)(IntPtr)pTime);
				VulcanRTFuncs.Functions.MemFree(pTime);
			}
		}

		/// <summary>The first and last date of the selected range (MCM_GETSELRANGE).</summary>
		public virtual unsafe __Array Selection
		{
			get
			{
				if (hWnd == IntPtr.Zero)
				{
					return aSelected;
				}
				// The range comes back as two consecutive structs, so pTimes + 1 points at the
				// second one, the last date.
				Vulcan.VO._WINSYSTEMTIME* pTimes = (Vulcan.VO._WINSYSTEMTIME*)VulcanRTFuncs.Functions.MemAlloc((uint)(2 * sizeof(Vulcan.VO._WINSYSTEMTIME)));
				SendMessage(0x1005, 0, (int)(IntPtr)pTimes);
				__Array aRange = new __Array(new __Usual[] { _Date(pTimes), _Date(pTimes + 1) });
				VulcanRTFuncs.Functions.MemFree(pTimes);
				return aRange;
			}
		}

		public virtual cColor SetColor(int nArea, cColor oColor)
		{
			return new cColor(new __Usual[] { (__Usual)SendMessage(0x100A, nArea, (int)oColor.ColorRef) });
		}

		public override int _ProcessNotifyMsg(cControlNotifyEvent oEvent)
		{
			// Only this notify code reaches the owner's handler, and its return value is passed
			// back unchanged.
			if (oEvent.NotifyCode == 0xFFFFFD16)
			{
				return oParent.OnMonthCalendarDateSelect(oEvent);
			}
			return base._ProcessNotifyMsg(oEvent);
		}

		public virtual int MaxSelCount
		{
			get
			{
				return SendMessage(0x1003, 0, 0);
			}
			set
			{
				SendMessage(0x1004, value, 0);
			}
		}

		public virtual int FirstDayOfWeek
		{
			get
			{
				// Only the low word of the reply is kept as the day value.
				return VulcanRTFuncs.Functions.LoWord((uint)SendMessage(0x1010, 0, 0));
			}
			set
			{
				SendMessage(0x100F, 0, value);
			}
		}

		public override bool Destroy()
		{
			if (hWnd != IntPtr.Zero)
			{
				// These reads need a live handle, so they must run before base.Destroy releases
				// it.
				dSelected = SelectedDate;
				aSelected = Selection;
			}
			return base.Destroy();
		}

		public virtual cColor GetColor(int nArea)
		{
			uint nColor;
			nColor = (uint)SendMessage(0x100B, nArea, 0);
			return new cColor(new __Usual[] { (__Usual)nColor });
		}

		public virtual int MonthDelta
		{
			get
			{
				return SendMessage(0x1013, 0, 0);
			}
			set
			{
				SendMessage(0x1014, value, 0);
			}
		}
	}

#pragma warning restore 1591
}
