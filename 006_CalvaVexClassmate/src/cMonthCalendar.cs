namespace CalvaVex.Classmate
{
	using System;
	using System.Runtime.InteropServices;
	using Vulcan;

#pragma warning disable 1591

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public partial class cMonthCalendar : cControl
	{
		protected __VODate dSelected;
		protected __Array aSelected;

		public virtual cColor SetColor(int nArea, cColor oColor)
		{
			return new cColor(new __Usual[] { (__Usual)SendMessage(0x100A, nArea, (int)oColor.ColorRef) });
		}

		public override int _ProcessNotifyMsg(cControlNotifyEvent oEvent)
		{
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
