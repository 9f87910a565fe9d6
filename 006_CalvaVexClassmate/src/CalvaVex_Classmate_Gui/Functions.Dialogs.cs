using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using CalvaVex.Classmate;

namespace CalvaVex_Classmate_Gui
{
	public sealed unsafe partial class Functions
	{
		/// <summary>The hook procedure of the find and replace dialogs (FindText/ReplaceText): WM_INITDIALOG's
		/// lParam is the FINDREPLACE, whose lCustData is the dialog object's self block; later messages go to
		/// the object's Dispatch.</summary>
		public static readonly __WndProcDelegate delCommonFindTextDlg = __CommonFindTextDlgHook;

		private static int __CommonFindTextDlgHook(void* hWnd, uint uMsg, uint wParam, int lParam)
		{
			cWindow oWindow = WindowObjectFromHandle((IntPtr)hWnd);
			if (oWindow == null)
			{
				if (uMsg != 0x0110u || lParam == 0)                                   // WM_INITDIALOG
				{
					return 0;
				}
				_winFINDREPLACE* pFR = (_winFINDREPLACE*)(IntPtr)(long)(uint)lParam;
				__WCSelfPtr* pSelf = (__WCSelfPtr*)(IntPtr)(long)(uint)pFR->lCustData;
				oWindow = pSelf == null ? null : GCHandle.FromIntPtr(pSelf->pSelf).Target as cWindow;
				if (oWindow == null)
				{
					return 0;
				}
				oWindow._Attach(hWnd);
				return 1;
			}
			return oWindow.Dispatch(new cEvent(hWnd, uMsg, wParam, lParam, oWindow));
		}
	}
}
