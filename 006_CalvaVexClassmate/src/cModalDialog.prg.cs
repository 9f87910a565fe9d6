/*
 * Modal dialog run by DialogBoxParam. The constructor falls back to a resource named after the
 * runtime class. Show blocks until EndWindow passes nResult to EndDialog. The system command 61536
 * ends the dialog with result 0.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;
using static CalvaVex_Classmate_Gui.Functions;
namespace CalvaVex.Classmate
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]	
	public class cModalDialog : cBaseDialog
	{
		/// <summary>cModalDialog(oOwner, xResourceID): the dialog is made and runs its modal loop in Show.</summary>
		public cModalDialog(params __Usual[] args) : base(args)
		{
			if (this.oResourceID == null)
			{
				// With no resource given, a subclass named cMyDlg looks for the resource "cMyDlg".
				this.oResourceID = new cResourceID(new __Usual[] { (__Usual)GetType().Name });
			}
		}

		public override unsafe bool EndWindow()
		{
			return VeltaTro.Functions.EndDialog((void*)this.hWnd, this.nResult);
		}

		public override unsafe bool Show(int nShowState)
		{
			IntPtr lpDialogFunc = (IntPtr)Marshal.GetFunctionPointerForDelegate(delDialog);
			// The self record pointer goes in as the init parameter for delDialog. The return
			// value becomes nResult, and -1 counts as failure.
			this.nResult = VeltaTro.Functions.DialogBoxParam((void*)this.oResourceID.HInstance, this.oResourceID.Address, (void*)this.ParenthWnd, (void*)lpDialogFunc, (int)this.sSelf);
			bool result = this.nResult > -1;
			return result;
		}

		public override int OnSysCommand(cEvent oEvent)
		{
			// Masking with 65520 clears the low four bits before the command is compared.
			uint nCommand = oEvent.wParam & 65520u;
			if (nCommand == 61536u)
			{
				this.EndDialog(0);
				return 1;
			}
			return base.OnSysCommand(oEvent);
		}
	}
}
