/*
 * Dialog that asks for a group's name and grouping expression for a section, either for a new
 * group or pre-filled from an existing one. InitParams sets the captions and stores the section,
 * its group list and the group being edited, then shows the dialog and reports whether it ended
 * with result 1. OK ends the dialog only when ValidateName and then ValidateExp pass. ValidateExp
 * leaves the compiled block for ExpBlock, while Name and Expression return the trimmed texts.
 */
using CalvaVex.Classmate;
using Vulcan;
using VulcanRTFuncs;
using CalvaVex.ReportPro3;
using CalvaVex;
using static VulcanRTFuncs.Functions;
using static PririZa.Functions;
using System.Runtime.InteropServices;
using Usual = Vulcan.__Usual;

namespace CalvaVex.ReportPro3
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class rpDefineGroupDlg : rpDialog
	{
		public rpDefineGroupDlg(params __Usual[] args) : base(rpDlgLayout.DlgArgs(args, "rpDefineGroupDlg", true))
		{
			// Each control is placed by id and box (left, top, width, height); ids 1 and 2 go to
			// OK and Cancel.
			oDCGroupNameText = new cTextControl(rpDlgLayout.Ctl(this, 100, 10, 10, 300, 22));
			oDCNameEdit = new cSingleLineEdit(rpDlgLayout.Ctl(this, 101, 10, 36, 300, 22));
			oDCGroupExpText = new cTextControl(rpDlgLayout.Ctl(this, 102, 10, 62, 300, 22));
			oDCExpEdit = new cSingleLineEdit(rpDlgLayout.Ctl(this, 103, 10, 88, 300, 22));
			oCCExpBtn = new cSpeedButton(rpDlgLayout.Ctl(this, 104, 10, 114, 300, 24));
			oCCOKBtn = new cPushButton(rpDlgLayout.Ctl(this, 1, 10, 142, 80, 24));
			oCCCancelBtn = new cPushButton(rpDlgLayout.Ctl(this, 2, 100, 142, 80, 24));
		}

		protected cTextControl oDCGroupNameText = default!;
		protected cSingleLineEdit oDCNameEdit = default!;
		protected cTextControl oDCGroupExpText= default!;
		protected cSingleLineEdit oDCExpEdit  = default!;
		protected cSpeedButton oCCExpBtn = default!;
		protected cPushButton oCCOKBtn  = default!;
		protected cPushButton oCCCancelBtn = default!;
		protected rpSection oSection = default!;
		/// <summary>
		/// All groups of the section, checked by ValidateName for name clashes.
		/// </summary>
		protected __Array aGroup = default!;
		/// <summary>
		/// The group being edited, or null for a new group; it is skipped when checking for
		/// duplicate names.
		/// </summary>
		protected rpGroup oGroup = default!;
		/// <summary>
		/// Block compiled by the last ValidateExp call; NIL if that compile failed.
		/// </summary>
		protected Usual bBlk = default!;
		public virtual bool ValidateExp() {
			var lRetval = default(bool);
			if( Empty(this.oDCExpEdit.TextValue ) ) {
				ErrorMsg(this, rpLangString(4664),rpLangString(4666));
				this.oDCExpEdit.SetFocus();
				lRetval = false;
			}
			else 
			if( (this.bBlk = this.oSection.ExpBlk(null,0, null,0, AllTrim(this.oDCExpEdit.TextValue))) == Usual._NIL ) {
				ErrorMsg(this, rpLangString(4664),rpLangString(4667));
				this.oDCExpEdit.SetFocus();
				lRetval = false;
			} else {
				lRetval = true;
			}
			return lRetval;
		}
		public virtual Usual ExpBlock { get {
			return this.bBlk;
		}
	}
		public virtual bool InitParams(rpSection oSection,__Array aGroup, rpGroup oGroup = null) {
			this.cHelpTopic = "Define Group";
			this.Caption = rpLangString(4664);
			this.oDCGroupNameText.Caption = rpLangString(4670);
			this.oDCGroupExpText.Caption  = rpLangString(4668);
			this.oCCExpBtn.Caption = rpLangString(4913);
			this.oCCOKBtn.Caption = rpLangString(4005);
			this.oCCCancelBtn.Caption = rpLangString(4002);
			this.oSection = oSection;
			this.aGroup = aGroup;
			this.oGroup = oGroup;
			if( oGroup != null ) {
				this.oDCNameEdit.TextValue = oGroup.cName;
				this.oDCExpEdit.TextValue = oGroup.cExp;
			}
			// After Show(1), Result is compared with 1, the value OkBtn passes to EndDialog.
			this.Show(1);
			return this.Result == 1;

		}
		public override void OkBtn() {
			// The name is checked first; because of &&, the expression is compiled only when the
			// name passes.
			if( this.ValidateName() && this.ValidateExp() ) {
				this.EndDialog(1);
			}
		}
		public virtual void ExpBtn() {
			var oDlg = new rpExpBuilderDlg(this);
			// Opens the expression builder on the current text; the edit is replaced only when the
			// builder is accepted.
			if( oDlg.InitParams(rpLangString(4664),this.oSection, this.oDCExpEdit.TextValue, true, false, 0,false, this.oSection.Tables, this.oSection.Fields, GenFunctions(),this.oSection.Variables, null, true ) ) {
				this.oDCExpEdit.TextValue = oDlg.Expression;
			}
		}
		public virtual string Expression { get {
			return AllTrim(this.oDCExpEdit.TextValue);
		}
	}
		public virtual bool ValidateName() {
			var lRetval = default(bool);
			var cUpperNewName = "";
			// Check New Name
			if( Empty(this.oDCNameEdit.TextValue) ) {
				ErrorMsg(this, rpLangString(4664),rpLangString(4671));
				this.oDCNameEdit.SetFocus();
				lRetval = false;
			} else {
				// The new name is trimmed and upper-cased and each existing name is upper-cased,
				// so "region " clashes with an existing "REGION".
				cUpperNewName = Upper(AllTrim(this.oDCNameEdit.TextValue));
				var nGroup = ALen(this.aGroup);
				for (var i = 1u; i <= nGroup ; i++) {
					var oGroup = (rpGroup)Usual.ToObject(this.aGroup.__GetElement((int)i - 1));
					// Skipping this.oGroup lets an edited group keep its own name.
					if( oGroup != this.oGroup && cUpperNewName == Upper(oGroup.cName)  ) {
						ErrorMsg(this, rpLangString(4664),rpLangString(4672));
						this.oDCNameEdit.SetFocus();
						return false;
					}
				}
			lRetval = true;
			}
			return lRetval;
		}
		public virtual string Name { get {
			return AllTrim(this.oDCNameEdit.TextValue);
		}
	}
	}
}
