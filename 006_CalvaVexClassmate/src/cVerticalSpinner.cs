/*
 * Wraps the Win32 up-down control and routes both its scroll messages and its UDN_DELTAPOS
 * notifications to the parent's OnSpinnerChange. Base, buddy, position and range are each read or
 * set through one window message.
 */
using System;
using Vulcan;
using RT = VulcanRTFuncs.Functions;
using ControlFunctions = CalvaVex_Classmate_Function.Functions;
using GuiFunctions = CalvaVex_Classmate_Gui.Functions;

namespace CalvaVex.Classmate
{
	public class cVerticalSpinner : cControl
	{
		private const uint UDN_DELTAPOS = unchecked((uint)-722);
		private const uint UDM_SETRANGE = 0x0465;
		private const uint UDM_SETPOS = 0x0467;
		private const uint UDM_GETPOS = 0x0468;
		private const uint UDM_SETBUDDY = 0x0469;
		private const uint UDM_GETBUDDY = 0x046A;
		private const uint UDM_SETBASE = 0x046D;
		private const uint UDM_GETBASE = 0x046E;
		private const uint UDM_SETRANGE32 = 0x046F;

		/// <summary>oOwner, nID, oPoint, oDimension, cText, kStyle, kExStyle</summary>
		public cVerticalSpinner(params __Usual[] args) : base(args)
		{
		}

		protected override string _ClassName
		{
			get { return "msctls_updown32"; }
		}

		protected override uint _DefaultStyle
		{
			get { return 0x50000000u; }   // WS_CHILD | WS_VISIBLE
		}

		public override int _ProcessScrollMsg(cEvent oEvent)
		{
			int iRet = oParent.OnSpinnerChange(new cSpinnerChangeEvent(new __Usual[] { oEvent }));

			return iRet;
		}

		public override int _ProcessNotifyMsg(cControlNotifyEvent oEvent)
		{
			uint iCode = oEvent.NotifyCode;
			int iRet;

			if (iCode == UDN_DELTAPOS)
			{
				iRet = oParent.OnSpinnerChange(new cSpinnerChangeEvent(new __Usual[] { oEvent }));
			}
			else
			{
				iRet = base._ProcessNotifyMsg(oEvent);
			}
			return iRet;
		}

		public virtual int Base
		{
			get
			{
				return SendMessage(UDM_GETBASE, 0, 0);
			}
			set
			{
				// The up-down control accepts a base of 10 or 16.
				SendMessage(UDM_SETBASE, value, 0);
			}
		}

		public virtual unsafe cControl Buddy
		{
			set
			{
				int pBuddyWnd = (int)(IntPtr)value.Handle(0u);
				SendMessage(UDM_SETBUDDY, pBuddyWnd, 0);
			}
			get
			{
				void* pBuddyWnd = (void*)SendMessage(UDM_GETBUDDY, 0, 0);
				// Maps the buddy's window handle back to its wrapper object and casts it to
				// cControl.
				cControl oWin = (cControl)GuiFunctions.WindowObjectFromHandle((IntPtr)pBuddyWnd);
				return oWin;
			}
		}

		public virtual short Position
		{
			get
			{
				uint iVal = (uint)SendMessage(UDM_GETPOS, 0, 0);
				// The low word is read as signed 16 bits, so 0xFFFF gives -1; the setter puts the
				// value in the low word with a zero high word.
				short iRet = (short)RT.LoWord(iVal);
				return iRet;
			}
			set
			{
				SendMessage(UDM_SETPOS, 0, GuiFunctions.MakeLongInt((ushort)value, (ushort)0));
			}
		}

		public virtual cRange Range
		{
			set
			{
				// Example: common controls 4.71 or 5.x take the 32-bit message with full int
				// limits; 4.70 and older get UDM_SETRANGE, whose single value carries Max and Min
				// cut to 16 bits each.
				if (ControlFunctions.CommonControlMajorVersion() > 4 || ControlFunctions.CommonControlMajorVersion() == 4 && ControlFunctions.CommonControlMinorVersion() > 70)
				{
					SendMessage(UDM_SETRANGE32, value.Min, value.Max);
				}
				else
				{
					SendMessage(UDM_SETRANGE, 0, GuiFunctions.MakeLongInt((ushort)value.Max, (ushort)value.Min));
				}
			}
		}
	}
}
