using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;
using static CalvaVex_Classmate_Gui.Functions;
namespace CalvaVex.Classmate
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]	
	public class cPrintMsgDialog : cDialog
	{
		protected cAnimationControl oDCPrinterAnimation;

		protected cTextControl oDCMessage1;

		protected cTextControl oDCPageNo;

		protected cTextControl oDCMessage2;

		protected cPushButton oCCCancelBtn;

		protected cPrinter oPrinter;


		public override cWindow PostInit(cWindow oParent, __Usual uExtra)
		{
			this.oPrinter = (cPrinter)__Usual.ToObject(uExtra);
			this.Caption = this.oPrinter.PrintCaption;
			this.oDCMessage1.Caption = this.oPrinter.PrintMessage1;
			this.oDCMessage2.Caption = this.oPrinter.PrintMessage2;
			((cTextControl)oCCCancelBtn).Caption = LanguageString(1000u);
			return this;
		}

		public virtual void CancelBtn()
		{
			oPrinter.Terminate();
		}

		public override int OnSysCommand(cEvent oEvent)
		{
			uint nCommand = oEvent.wParam & 65520u;
			if (nCommand == 61536u)
			{
				this.oPrinter.Terminate();
				return 1;
			}
			return base.OnSysCommand(oEvent);
		}

		public override int OnTimer(cEvent oEvent)
		{
			this.KillTimer();
			if (!oPrinter._PrintStart())
			{
				this.oPrinter.Terminate();
			}
			return 0;
		}

		public override bool Show(int nShowState)
		{
			this.SetTimer(100);
			return base.Show(nShowState);
		}

		[ClipperCallingConvention(new string[]
		{
			"nPage"
		})]
		public virtual void SetPageNo(params __Usual[] b)
		{
			__Usual uBase = default(__Usual);
			if ((b != null) && (b.Length > 0))
				uBase = b[0];
			oDCPageNo.Caption = CalvaVex_Classmate_Function.Functions.Int2Str((int)uBase);
			((cWindow)oDCPageNo).UpdateWindow();
		}
	}
}
