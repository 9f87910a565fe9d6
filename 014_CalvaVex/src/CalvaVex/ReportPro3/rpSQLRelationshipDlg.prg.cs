/*
 * A dialog that edits how a child SQL table joins to its parent table. Three list boxes hold a
 * parent field, an operator and a child field, matched by row index, and every handler here keeps
 * their selections in step. InitParams fills the controls from the child table's stored
 * expressions, shows the dialog and returns whether Result is 1. When Result is 1, OnClose builds
 * the parent, child and operator expressions. OnClose then drops its table and field references,
 * and the getters afterwards return the saved strings and the join-type code.
 */
#pragma warning disable 1591

namespace CalvaVex.ReportPro3 {
	using Vulcan;
	using VulcanRTFuncs;
	using CalvaVex.Classmate;

	
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
	public partial class rpSQLRelationshipDlg : rpDialog{
		protected cGroupBox oDCJoinGroup;
		protected cTextControl oDCParentText;
		protected cTextControl oDCChildText;
		protected cListBox oDCParentListBox;
		protected cListBox oDCOpListBox;
		protected cListBox oDCChildListBox;
		protected cRadioButton oCCInnerBtn;
		protected cRadioButton oCCOuterBtn;
		protected cRadioButton oCCLOuterBtn;
		protected cRadioButton oCCROuterBtn;
		protected cSpeedButton oCCLTBtn;
		protected cSpeedButton oCCLTEBtn;
		protected cSpeedButton oCCEBtn;
		protected cSpeedButton oCCNEBtn;
		protected cSpeedButton oCCGTEBtn;
		protected cSpeedButton oCCGTBtn;
		protected cComboBox oDCChildCombo;
		protected cComboBox oDCParentCombo;
		protected cPushButton oCCAddBtn;
		protected cPushButton oCCDeleteBtn;
		protected cPushButton oCCOKBtn;
		protected cPushButton oCCCancelBtn;
		protected bool lChanged;
		protected rpSQLTable oParentTable;
		protected rpSQLTable oChildTable;
		protected __Array aParentFlds;
		protected __Array aChildFlds;
		protected string cParentExp;
		protected string cChildExp;
		protected string cRelExp;
		
		/// <summary>
		/// Appends a row made of the first parent field, "=" and the first child field, then
		/// selects that new row in all three lists.
		/// </summary>
		public virtual void AddBtn() {
			this.oDCParentCombo.CurrentItemNo = 0;
			this.oDCChildCombo.CurrentItemNo = 0;
			this.oDCParentListBox.AddItem(this.oDCParentCombo.CurrentItem, this.oDCParentCombo.CurrentItemValue);
			this.oDCOpListBox.AddItem("=", Vulcan.__Usual._NIL);
			this.oDCChildListBox.AddItem(this.oDCChildCombo.CurrentItem, this.oDCChildCombo.CurrentItemValue);
			int nI = this.oDCParentListBox.ItemCount - 1;
			this.oDCParentListBox.CurrentItemNo = nI;
			this.oDCOpListBox.CurrentItemNo = nI;
			this.oDCChildListBox.CurrentItemNo = nI;
		}
		
		/// <summary>
		/// Replaces the operator in place: the new one is inserted at the current index, which
		/// pushes the old one to nI + 1 where it is deleted. With no selection (-1) nothing
		/// changes.
		/// </summary>
		public virtual void AssignOp(string cOp) {
			int nI = this.oDCOpListBox.CurrentItemNo;
			if (nI >= 0) {
				this.oDCOpListBox.InsertItem(cOp, nI, Vulcan.__Usual._NIL);
				this.oDCOpListBox.DeleteItem((uint)(nI + 1));
				this.oDCOpListBox.CurrentItemNo = nI;
			}
		}
		
		public virtual void EBtn() {
			this.AssignOp("=");
		}
		
		public virtual string ChildRelationExpression {
			get {
				return this.cChildExp;
			}
		}
		
		public virtual bool InitParams(rpSQLTable oParentTable, rpSQLTable oChildTable) {
			this.cHelpTopic = "SQL Table Relationship";
			this.lChanged = false;
			this.Caption = PririZa.Functions.rpLangString(4883U);
			((cTextControl)this.oDCJoinGroup).Caption = PririZa.Functions.rpLangString(4886U);
			((cTextControl)this.oDCJoinGroup).Caption = PririZa.Functions.rpLangString(4885U);
			((cTextControl)this.oCCInnerBtn).Caption = PririZa.Functions.rpLangString(4685U);
			((cTextControl)this.oCCLOuterBtn).Caption = PririZa.Functions.rpLangString(4686U);
			((cTextControl)this.oCCOuterBtn).Caption = PririZa.Functions.rpLangString(4687U);
			((cTextControl)this.oCCROuterBtn).Caption = PririZa.Functions.rpLangString(4688U);
			((cTextControl)this.oCCAddBtn).Caption = PririZa.Functions.rpLangString(4532U);
			((cTextControl)this.oCCDeleteBtn).Caption = PririZa.Functions.rpLangString(4536U);
			((cTextControl)this.oCCOKBtn).Caption = PririZa.Functions.rpLangString(4005U);
			((cTextControl)this.oCCCancelBtn).Caption = PririZa.Functions.rpLangString(4002U);
			this.oParentTable = oParentTable;
			this.oChildTable = oChildTable;
			((cTextControl)this.oDCParentText).Caption = string.Concat(PririZa.Functions.rpLangString(4887U), "  (", oParentTable.cAbsName, ")");
			((cTextControl)this.oDCChildText).Caption = string.Concat(PririZa.Functions.rpLangString(4884U), "  (", oChildTable.cAbsName, ")");
			oParentTable.AddFields2List(this.aParentFlds);
			oChildTable.AddFields2List(this.aChildFlds);
			BrariRo.Functions.FillComboWithFields(this.oDCParentCombo, oParentTable.cAbsName, this.aParentFlds);
			BrariRo.Functions.FillComboWithFields(this.oDCChildCombo, oChildTable.cAbsName, this.aChildFlds);
			// Parent and child rows come from the child table's cParentExp and cRelationExp, and
			// the operators from its cRelOp.
			BrariRo.Functions.FillListWithMatchingFields(this.oDCParentListBox, oChildTable.cParentExp, this.aParentFlds, oParentTable.cAbsName);
			BrariRo.Functions.FillListWithMatchingFields(this.oDCChildListBox, oChildTable.cRelationExp, this.aChildFlds, oChildTable.cAbsName);
			this.oDCOpListBox.FillUsing(BrariRo.Functions.SQLTableRelation2SQLArray(oChildTable.cRelOp));
			// Selects the first row and copies its field text into each combo.
			this.oDCParentListBox.CurrentItemNo = 0;
			((cTextControl)this.oDCParentCombo).TextValue = ((cTextControl)this.oDCParentListBox).TextValue;
			this.oDCChildListBox.CurrentItemNo = 0;
			((cTextControl)this.oDCChildCombo).TextValue = ((cTextControl)this.oDCChildListBox).TextValue;
			this.oDCOpListBox.CurrentItemNo = 0;
			// Code "1" presses Inner, "2" Outer, "4" the LOuter button and "3" the ROuter button.
			// Any other value leaves all four unpressed.
			if (oChildTable.cJoinType == "1") {
				this.oCCInnerBtn.Pressed = true;
			} else if (oChildTable.cJoinType == "2") {
				this.oCCOuterBtn.Pressed = true;
			} else if (oChildTable.cJoinType == "4") {
				this.oCCLOuterBtn.Pressed = true;
			} else if (oChildTable.cJoinType == "3") {
				this.oCCROuterBtn.Pressed = true;
			}
			this.Show(1);
			// Reports true only when Result is 1 after Show.
			return ((cBaseDialog)this).Result == 1;
		}
		
		/// <summary>
		/// Removes the same index from all three lists. If that empties them, AddBtn puts back a
		/// default row, so at least one row stays. Removing the last row moves the selection up:
		/// with 3 rows, deleting index 2 leaves 2 rows and selects index 1.
		/// </summary>
		public virtual void DeleteBtn() {
			int nI = this.oDCParentListBox.CurrentItemNo;
			if (nI >= 0) {
				this.oDCParentListBox.DeleteItem((uint)nI);
				this.oDCOpListBox.DeleteItem((uint)nI);
				this.oDCChildListBox.DeleteItem((uint)nI);
				uint dwCount = (uint)this.oDCParentListBox.ItemCount;
				if (dwCount == 0) {
					this.AddBtn();
				} else {
					if ((uint)nI >= dwCount) {
						nI = nI - 1;
					}
					this.oDCParentListBox.CurrentItemNo = nI;
					this.oDCOpListBox.CurrentItemNo = nI;
					this.oDCChildListBox.CurrentItemNo = nI;
				}
			}
		}
		
		public virtual void LTEBtn() {
			this.AssignOp("<=");
		}
		
		public virtual void GTBtn() {
			this.AssignOp(">");
		}
		
		public virtual void GTEBtn() {
			this.AssignOp(">=");
		}
		
		public virtual void LTBtn() {
			this.AssignOp("<");
		}
		
		public virtual void NEBtn() {
			this.AssignOp("<>");
		}
		
		public override int OnClose(cEvent oEvent) {
			// Expressions are built only when Result is 1. The operators are joined with commas:
			// "=" and "<" give "=,<," and the trailing comma is cut to leave "=,<".
			if (((cBaseDialog)this).Result == 1) {
				this.cParentExp = BrariRo.Functions.BuildFieldAndColumnLists(this.oDCParentListBox, this.oParentTable.cAbsName, this.aParentFlds);
				this.cChildExp = BrariRo.Functions.BuildFieldAndColumnLists(this.oDCChildListBox, this.oChildTable.cAbsName, this.aChildFlds);
				this.cRelExp = "";
				uint nJ = (uint)(this.oDCOpListBox.ItemCount - 1);
				for (uint nI = 0U; nI <= nJ; nI += 1U) {
					this.cRelExp = this.cRelExp + string.Concat(this.oDCOpListBox.GetItemText((int)nI), ",");
				}
				uint nLen = (uint)this.cRelExp.Length;
				if (nLen > 1U) {
					this.cRelExp = VulcanRTFuncs.Functions.Left(this.cRelExp, nLen - 1U);
				}
			}
			// These references are cleared whatever the result. The built strings stay in place
			// for the getters.
			this.oParentTable = null;
			this.oChildTable = null;
			this.aParentFlds = null;
			this.aChildFlds = null;
			return base.OnClose(oEvent);
		}
		
		public override int OnListBoxSelect(cControlEvent oEvent) {
			cControl oControl = (cControl)oEvent.Control;
			int nI;
			// Selecting a row in any of the three lists selects the same index in the other two.
			if (oControl == this.oDCParentListBox) {
				nI = this.oDCParentListBox.CurrentItemNo;
				this.oDCOpListBox.CurrentItemNo = nI;
				this.oDCChildListBox.CurrentItemNo = nI;
			} else if (oControl == this.oDCOpListBox) {
				nI = this.oDCOpListBox.CurrentItemNo;
				this.oDCParentListBox.CurrentItemNo = nI;
				this.oDCChildListBox.CurrentItemNo = nI;
			} else if (oControl == this.oDCChildListBox) {
				nI = this.oDCChildListBox.CurrentItemNo;
				this.oDCParentListBox.CurrentItemNo = nI;
				this.oDCOpListBox.CurrentItemNo = nI;
			} else if (oControl == this.oDCParentCombo) {
				if (this.oDCParentCombo.CurrentItemNo >= 0) {
					nI = this.oDCParentListBox.CurrentItemNo;
					this.oDCParentListBox.InsertItem(this.oDCParentCombo.CurrentItem, nI, this.oDCParentCombo.CurrentItemValue);
					this.oDCParentListBox.DeleteItem((uint)(nI + 1));
					this.oDCParentListBox.CurrentItemNo = nI;
				}
			} else if (oControl == this.oDCChildCombo) {
				if (this.oDCChildCombo.CurrentItemNo >= 0) {
					nI = this.oDCChildListBox.CurrentItemNo;
					this.oDCChildListBox.InsertItem(this.oDCChildCombo.CurrentItem, nI, this.oDCChildCombo.CurrentItemValue);
					this.oDCChildListBox.DeleteItem((uint)(nI + 1));
					this.oDCChildListBox.CurrentItemNo = nI;
				}
			}
			return base.OnListBoxSelect(oEvent);
		}
		
		public virtual string ParentRelationExpression {
			get {
				return this.cParentExp;
			}
		}
		
		public virtual string RelationOperators {
			get {
				return this.cRelExp;
			}
		}
		
		/// <summary>
		/// Checks Outer, then LOuter, then ROuter. If none is pressed the result is "1", which is
		/// also the code InitParams maps to Inner.
		/// </summary>
		public virtual string RelationType {
			get {
				if (this.oCCOuterBtn.Pressed) {
					return "2";
				} else if (this.oCCLOuterBtn.Pressed) {
					return "4";
				} else if (this.oCCROuterBtn.Pressed) {
					return "3";
				} else {
					return "1";
				}
			}
		}
	}
}
#pragma warning restore 1591
