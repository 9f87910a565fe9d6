/*
 * Progress window for a print job. The constructor builds three text fields and a Cancel button in
 * code. PostInit then takes the cPrinter from the second argument and fills in the captions. Show
 * calls SetTimer(100) before showing, and the first OnTimer kills that timer and calls
 * _PrintStart, so printing starts only after the window is up. A failed start, the Cancel button
 * and system command 61536 all call Terminate on the printer. SetPageNo shows the page number and
 * repaints that field at once.
 */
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

		/// <summary>cPrintMsgDialog(oOwner, oPrinter): the modeless window shown while a job prints; once shown
		/// it starts the job (OnTimer), shows the page printed and cancels the job on Cancel.</summary>
		public cPrintMsgDialog(params __Usual[] args) : base(new __Usual[] { args != null && args.Length > 0 ? args[0] : __Usual._NIL, (__Usual)"cPrintMsgDialog", (__Usual)false })
		{
			// The second argument is cast to cPrinter in PostInit without a type check.
			__Usual uExtra = args != null && args.Length > 1 ? args[1] : __Usual._NIL;
			this.oDCMessage1 = new cTextControl(new __Usual[] { new __Usual((object)this), (__Usual)100, (__Usual)new cPoint(new __Usual[] { (__Usual)10, (__Usual)10 }), (__Usual)new cDimension(new __Usual[] { (__Usual)180, (__Usual)20 }) });
			this.oDCPageNo = new cTextControl(new __Usual[] { new __Usual((object)this), (__Usual)101, (__Usual)new cPoint(new __Usual[] { (__Usual)190, (__Usual)10 }), (__Usual)new cDimension(new __Usual[] { (__Usual)60, (__Usual)20 }) });
			this.oDCMessage2 = new cTextControl(new __Usual[] { new __Usual((object)this), (__Usual)102, (__Usual)new cPoint(new __Usual[] { (__Usual)10, (__Usual)35 }), (__Usual)new cDimension(new __Usual[] { (__Usual)240, (__Usual)20 }) });
			this.oCCCancelBtn = new cPushButton(new __Usual[] { new __Usual((object)this), (__Usual)2, (__Usual)new cPoint(new __Usual[] { (__Usual)90, (__Usual)65 }), (__Usual)new cDimension(new __Usual[] { (__Usual)80, (__Usual)24 }) });
			// The button's HyperLabel names the CancelBtn method below.
			this.oCCCancelBtn.HyperLabel = new __Symbol("CancelBtn");
			// PostInit runs last because it sets the captions of the controls built above.
			this.PostInit(this.oParent, uExtra);
		}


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
			// With the low four bits masked off, this command terminates the job instead of
			// closing the window. Returning 1 marks it as handled.
			if (nCommand == 61536u)
			{
				this.oPrinter.Terminate();
				return 1;
			}
			return base.OnSysCommand(oEvent);
		}

		public override int OnTimer(cEvent oEvent)
		{
			// The timer is killed first so that the job starts once, not on every tick.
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
			// UpdateWindow repaints the field immediately instead of waiting for a later paint.
			oDCPageNo.Caption = CalvaVex_Classmate_Function.Functions.Int2Str((int)uBase);
			((cWindow)oDCPageNo).UpdateWindow();
		}
	}
}
