using System;
using Vulcan;
using CalvaVex.Classmate;
namespace CalvaVex.ReportPro3
{

	public partial class rpGWColTitleDlg {
		protected CalvaVex.Classmate.cSingleLineEdit oDCTitleEdit;

		protected CalvaVex.Classmate.cPushButton oCCOKBtn;

		protected CalvaVex.Classmate.cPushButton oCCCancelBtn;

		public virtual string Title {
			get {
				return ((CalvaVex.Classmate.cTextControl)this.oDCTitleEdit).TextValue;
			}
		}

		public virtual System.Boolean InitParams(System.String cText) {
			this.cHelpTopic = "";
			this.Caption = PririZa.Functions.rpLangString(4948u);
			((CalvaVex.Classmate.cTextControl)this.oCCOKBtn).Caption = PririZa.Functions.rpLangString(4005u);
			((CalvaVex.Classmate.cTextControl)this.oCCCancelBtn).Caption = PririZa.Functions.rpLangString(4002u);
			((CalvaVex.Classmate.cTextControl)this.oDCTitleEdit).TextValue = cText;
			((CalvaVex.Classmate.cDialog)this).Show(1);
			return this.Result == 1;
		}
	}
}
