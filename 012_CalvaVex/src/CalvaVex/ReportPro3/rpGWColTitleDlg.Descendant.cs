/*
 * Modal dialog that shows a column title in one edit box. InitParams fills and shows it, then
 * returns true only for OK. After that, Title returns the edited text.
 */
using System;
using Vulcan;
using CalvaVex.Classmate;
namespace CalvaVex.ReportPro3
{

	public partial class rpGWColTitleDlg {
		protected CalvaVex.Classmate.cSingleLineEdit oDCTitleEdit;

		protected CalvaVex.Classmate.cPushButton oCCOKBtn;

		protected CalvaVex.Classmate.cPushButton oCCCancelBtn;

		/// <summary>(oOwner): asks for a column's title (modal; OK is IDOK, Cancel IDCANCEL).</summary>
		public rpGWColTitleDlg(params Vulcan.__Usual[] args) : base(_ModalArgs(args, "rpGWColTitleDlg")) {
			this.oDCTitleEdit = new CalvaVex.Classmate.cSingleLineEdit(_CtlArgs(this, 100, 10, 10, 260, 22));
			this._OkCancel(ref this.oCCOKBtn, ref this.oCCCancelBtn, 42);
		}

		public virtual string Title {
			get {
				return ((CalvaVex.Classmate.cTextControl)this.oDCTitleEdit).TextValue;
			}
		}

		/// <summary>
		/// Blocks in Show until the dialog closes. Result 1 is the OK outcome, after which the
		/// caller reads Title.
		/// </summary>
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
