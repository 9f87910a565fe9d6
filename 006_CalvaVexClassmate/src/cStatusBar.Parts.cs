using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using RT = VulcanRTFuncs.Functions;
using W = VeltaTro.Functions;

namespace CalvaVex.Classmate
{
	/// <summary>The status bar's parts: the message (part 0), then CAPS/NUM/SCRL when ShowKeys, then the
	/// time when ShowTime. A temporary message (a menu item's description) gives way to the permanent one
	/// after TimeOut milliseconds, counted by the bar's timer.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public partial class cStatusBar
	{
		private const uint SB_SETTEXTA = 0x0401;
		private const uint SB_SETPARTS = 0x0404;
		private const int KEY_WIDTH = 40;
		private const int TIME_WIDTH = 70;

		/// <summary>(oOwner, nID, oPoint, oDimension, cText, kStyle): a status bar at the bottom of its owner.</summary>
		[ClipperCallingConvention(new string[] { "oOwner", "nID", "oPoint", "oDimension", "cText", "kStyle" })]
		public cStatusBar(params __Usual[] args) : base(args)
		{
			cPermanentMsg = "";
			cTemporaryMsg = "";
			nTimeOut = 5000;
			nTimeInc = 500;
			if (hWnd != IntPtr.Zero)
			{
				_BuildStatusBar();
				SetTimer((uint)nTimeInc);
			}
		}

		protected override string _ClassName
		{
			get { return "msctls_statusbar32"; }
		}

		protected override uint _DefaultStyle
		{
			get { return 0x50000000u | 0x0100u; }             // WS_CHILD | WS_VISIBLE | SBARS_SIZEGRIP
		}

		/// <summary>Divides the bar into its parts, the fixed ones at the right end.</summary>
		public virtual unsafe void _BuildStatusBar()
		{
			_winRECT sRect;
			int* aRight = stackalloc int[5];
			int nParts = 1 + (lShowKeys ? 3 : 0) + (lShowTime ? 1 : 0);
			W.GetClientRect((void*)hWnd, &sRect);
			int nRight = sRect.right;
			for (int i = nParts - 1; i >= 0; i--)
			{
				aRight[i] = i == nParts - 1 ? -1 : nRight;
				nRight -= (lShowTime && i == nParts - 1) ? TIME_WIDTH : KEY_WIDTH;
			}
			SendMessage(SB_SETPARTS, nParts, (int)aRight);
		}

		/// <summary>The states of Caps Lock, Num Lock and Scroll Lock in parts 1 to 3.</summary>
		public virtual bool _UpdateKeyStates()
		{
			if (lShowKeys)
			{
				_SetMessage((W.GetKeyState(0x14) & 1) != 0 ? "CAPS" : "", 1u);
				_SetMessage((W.GetKeyState(0x90) & 1) != 0 ? "NUM" : "", 2u);
				_SetMessage((W.GetKeyState(0x91) & 1) != 0 ? "SCRL" : "", 3u);
			}
			return true;
		}

		/// <summary>Sets the text of a part.</summary>
		public virtual unsafe bool _SetMessage(string cMsg, uint nPart)
		{
			__Psz pszMsg = RT.StringAlloc(cMsg ?? "");
			bool lOk = SendMessage(SB_SETTEXTA, (int)nPart, (int)(void*)pszMsg) != 0;
			pszMsg.Free();
			return lOk;
		}
	}
}
