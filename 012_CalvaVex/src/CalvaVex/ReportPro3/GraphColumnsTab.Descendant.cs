/*
 * Lets the user edit a sample graph's columns and the X-axis label through a tree list and
 * expression dialogs. BuildHierarchy turns the graph's columns into a tree. The tree has a root
 * node, one node per column, and attribute nodes under each column. OnContextMenu stores the
 * right-clicked node in oItem and shows a popup menu whose item IDs start at 1. Menu_Select reads
 * that node and the chosen ID, changes the graph, rebuilds the tree and sets lChanged. TabExiting
 * then uses lChanged to decide whether the sample graph is zapped and fetched again.
 */
using System;
using Vulcan;
using CalvaVex.Classmate;
namespace CalvaVex.ReportPro3
{

	public partial class GraphColumnsTab {
		protected CalvaVex.Classmate.cTextControl oDCDataPointText;

		protected rpHierarchicalListBox oDCColsListBox;

		protected CalvaVex.Classmate.cTextControl oDCLabelsText;

		protected CalvaVex.Classmate.cSingleLineEdit oDCXAxisLabelEdit;

		protected CalvaVex.Classmate.cPushButton oCCXAxisLabelBtn;

		/// <summary>
		/// Check box that decides whether FieldListDialog is shown when the tab is selected;
		/// HideFieldList clears it.
		/// </summary>
		protected CalvaVex.Classmate.cCheckBox oDCFieldListBtn;

		protected rpGWFieldListDlg FieldListDialog;

		/// <summary>
		/// Tree node under the cursor when the context menu was opened; Menu_Select reads its nID,
		/// nPos and oCol, so it must be set by OnContextMenu first.
		/// </summary>
		protected rpGWColCfgItem oItem;

		public GraphColumnsTab(params Vulcan.__Usual[] args) : base(args) {
			this.oDCDataPointText = new CalvaVex.Classmate.cTextControl(rpDialog._CtlArgs(this, 100, 220, 10, 300, 20));
			this.oDCColsListBox = new rpHierarchicalListBox(rpDialog._CtlArgs(this, 101, 220, 35, 300, 170));
			this.oDCLabelsText = new CalvaVex.Classmate.cTextControl(rpDialog._CtlArgs(this, 102, 220, 212, 300, 20));
			this.oDCXAxisLabelEdit = new CalvaVex.Classmate.cSingleLineEdit(rpDialog._CtlArgs(this, 103, 220, 236, 260, 22));
			this.oCCXAxisLabelBtn = new CalvaVex.Classmate.cPushButton(rpDialog._CtlArgs(this, 104, 490, 236, 30, 22));
			this.oDCFieldListBtn = new CalvaVex.Classmate.cCheckBox(rpDialog._CtlArgs(this, 105, 220, 264, 300, 20));
			// Runs only after every control exists, because PostInit sets the captions and bitmap
			// on them.
			this.PostInit(this.oParent, Vulcan.__Usual._NIL);
		}

		public override CalvaVex.Classmate.cWindow PostInit(CalvaVex.Classmate.cWindow oParent, Vulcan.__Usual uExtra) {
			this.cHelpTopic = "Graph Wizard - Columns Tab";
			this.Caption = PririZa.Functions.rpLangString(4974u);
			this.oDCDataPointText.Caption = PririZa.Functions.rpLangString(4945u);
			this.oDCLabelsText.Caption = PririZa.Functions.rpLangString(4946u);
			((CalvaVex.Classmate.cTextControl)this.oDCFieldListBtn).Caption = PririZa.Functions.rpLangString(4947u);
			// Loads the list box bitmap from the resources of the module that holds
			// WelnoRix.Functions.
			this.oDCColsListBox.SetBitmap(new CalvaVex.Classmate.cBitmap(new Vulcan.__Usual[] {Vulcan.__Usual.op_Implicit((object)new CalvaVex.Classmate.cResourceID(new Vulcan.__Usual[] {(Vulcan.__Usual)"RPGWCOLSBMP", (Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(WelnoRix.Functions).Module)})), (Vulcan.__Usual)32u}), 3, 2);
			// The field list dialog is owned by this tab and is created once here; TabSelected
			// fills it, TabExiting hides it and OnDestroy ends it.
			this.FieldListDialog = new rpGWFieldListDlg(new Vulcan.__Usual[] {Vulcan.__Usual.op_Implicit((object)this)});
			return this;
		}

		public virtual void AddColumn(string cExp, string cTitle) {
			// With an empty title, the expression text itself becomes the column title.
			if (cTitle == "") {
				cTitle = cExp;
			}
			var oGraph = this.SampleGraph;
			var oSection = this.ActiveSection;
			// The column is given its title, the expression text and a compiled block of that
			// expression built by the active section.
			var oCol = oGraph.AddColumn(new Vulcan.__Array(new Vulcan.__Usual[] {(Vulcan.__Usual)cTitle, (Vulcan.__Usual)cExp, oSection.ExpBlk((Vulcan.__Array)null, 0u, (Vulcan.__Array)null, 0u, cExp)}));
			// Element 0 is the first column, whose title font the new column copies.
			var oDefCol = (rpGraphColumn)(object)Vulcan.__Usual.ToObject(oGraph.aCols.__GetElement(0));
			WelnoRix.Functions.CopyGraphFont(oCol.oTitleFont, oDefCol.oTitleFont);
			this.oDCColsListBox.SetHierarchy(this.BuildHierarchy());
			this.lChanged = true;
		}

		public virtual void HideFieldList() {
			this.oDCFieldListBtn.Checked = false;
			((CalvaVex.Classmate.cWindow)this.FieldListDialog).Hide();
		}

		/// <summary>
		/// Builds the root "Graph" node (ID 999999) and, for each column in order, a "Column N"
		/// node (ID 0, position N). Each column node holds a Title node (ID 5) and a Data Value 1
		/// node (ID 1). Values 2 to 4 get nodes with IDs 2 to 4 only when not empty. For example,
		/// two columns where only the second has a value 2 give a root with two kids, the second
		/// holding three attribute nodes.
		/// </summary>
		public virtual Vulcan.__Array BuildHierarchy() {
			var aHierarchy = Vulcan.__Array.__ArrayNew(0);
			var oGraph = this.SampleGraph;
			// The array returned is the graph's own column list, read here with one-based
			// positions.
			aHierarchy = oGraph.aCols;
			uint nCount = VulcanRTFuncs.Functions.ALen(aHierarchy);
			uint nPos = 1u;
			// The second constructor argument is 3 for the root, 2 for columns and 1 for
			// attributes.
			var oRootDesc = new rpGWColCfgItem(new Vulcan.__Usual[] {(Vulcan.__Usual)"Graph", (Vulcan.__Usual)3, (Vulcan.__Usual)true, (Vulcan.__Usual)true, (Vulcan.__Usual)999999, Vulcan.__Usual.op_Implicit((object)null), (Vulcan.__Usual)0});
			while (nPos <= nCount) {
				var oCol = (rpGraphColumn)(object)Vulcan.__Usual.ToObject(aHierarchy.__GetElement((int)nPos - 1));
				var oChildDesc = new rpGWColCfgItem(new Vulcan.__Usual[] {(Vulcan.__Usual)("Column " + CalvaVex_Classmate_Function.Functions.Int2Str((int)nPos)), (Vulcan.__Usual)2, (Vulcan.__Usual)true, (Vulcan.__Usual)true, (Vulcan.__Usual)0, Vulcan.__Usual.op_Implicit((object)oCol), (Vulcan.__Usual)nPos});
				VulcanRTFuncs.Functions.AAdd(oRootDesc.aKids, Vulcan.__Usual.op_Implicit((object)oChildDesc));
				var oCmd = new rpGWColCfgItem(new Vulcan.__Usual[] {(Vulcan.__Usual)("Title:  " + oCol.Title), (Vulcan.__Usual)1, (Vulcan.__Usual)true, (Vulcan.__Usual)true, (Vulcan.__Usual)5, Vulcan.__Usual.op_Implicit((object)oCol), (Vulcan.__Usual)nPos});
				VulcanRTFuncs.Functions.AAdd(oChildDesc.aAttribs, Vulcan.__Usual.op_Implicit((object)oCmd));
				oCmd = new rpGWColCfgItem(new Vulcan.__Usual[] {(Vulcan.__Usual)("Data Value 1:  " + oCol.cGetValue1), (Vulcan.__Usual)1, (Vulcan.__Usual)true, (Vulcan.__Usual)true, (Vulcan.__Usual)1, Vulcan.__Usual.op_Implicit((object)oCol), (Vulcan.__Usual)nPos});
				VulcanRTFuncs.Functions.AAdd(oChildDesc.aAttribs, Vulcan.__Usual.op_Implicit((object)oCmd));
				if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)oCol.cGetValue2)) {
					oCmd = new rpGWColCfgItem(new Vulcan.__Usual[] {(Vulcan.__Usual)("Data Value 2:  " + oCol.cGetValue2), (Vulcan.__Usual)1, (Vulcan.__Usual)true, (Vulcan.__Usual)true, (Vulcan.__Usual)2, Vulcan.__Usual.op_Implicit((object)oCol), (Vulcan.__Usual)nPos});
					VulcanRTFuncs.Functions.AAdd(oChildDesc.aAttribs, Vulcan.__Usual.op_Implicit((object)oCmd));
				}
				if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)oCol.cGetValue3)) {
					oCmd = new rpGWColCfgItem(new Vulcan.__Usual[] {(Vulcan.__Usual)("Data Value 3:  " + oCol.cGetValue3), (Vulcan.__Usual)1, (Vulcan.__Usual)true, (Vulcan.__Usual)true, (Vulcan.__Usual)3, Vulcan.__Usual.op_Implicit((object)oCol), (Vulcan.__Usual)nPos});
					VulcanRTFuncs.Functions.AAdd(oChildDesc.aAttribs, Vulcan.__Usual.op_Implicit((object)oCmd));
				}
				if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)oCol.cGetValue4)) {
					oCmd = new rpGWColCfgItem(new Vulcan.__Usual[] {(Vulcan.__Usual)("Data Value 4:  " + oCol.cGetValue4), (Vulcan.__Usual)1, (Vulcan.__Usual)true, (Vulcan.__Usual)true, (Vulcan.__Usual)4, Vulcan.__Usual.op_Implicit((object)oCol), (Vulcan.__Usual)nPos});
					VulcanRTFuncs.Functions.AAdd(oChildDesc.aAttribs, Vulcan.__Usual.op_Implicit((object)oCmd));
				}
				nPos++;
			}
			return new Vulcan.__Array(new Vulcan.__Usual[] {Vulcan.__Usual.op_Implicit((object)oRootDesc)});
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new System.String[] { "oMenuEvent" })]
		public virtual void Menu_Select(params Vulcan.__Usual[] _args) {
			Vulcan.__Usual oMenuEvent = default(Vulcan.__Usual);
			if (_args != null && _args.Length > 0)
				oMenuEvent = _args[0];
			// The low word of wParam is the popup menu ID assigned in OnContextMenu, starting at
			// 1.
			var oEvent = (CalvaVex.Classmate.cEvent)(object)Vulcan.__Usual.ToObject(oMenuEvent);
			var wParam = VulcanRTFuncs.Functions.LoWord(oEvent.wParam);
			var oGraph = this.SampleGraph;
			var oSection = this.ActiveSection;
			var cValue = "";
			// The root node's menu has only "Add Column", so the menu ID is not checked here.
			if (this.oItem.nID == 999999u) {
				var oDlg = new rpExpBuilderDlg(new Vulcan.__Usual[] {Vulcan.__Usual.op_Implicit((object)this)});
				if (oDlg.InitParams("Data Value Expression", oSection, "", true, false, 6, true, oSection.Tables, oSection.Fields, PririZa.Functions.GenFunctions(), oSection.Variables, (Vulcan.__Array)null, true)) {
					this.AddColumn(oDlg.Expression, "");
				}
			}
			else if (this.oItem.nID == 0u) {
				// Column node IDs map to the menu order: 1 Insert, 2 Delete, 3 Add Data Value.
				if (wParam == 1u) {
					var oDlg2 = new rpExpBuilderDlg(new Vulcan.__Usual[] {Vulcan.__Usual.op_Implicit((object)this)});
					if (oDlg2.InitParams("Data Value Expression", oSection, "", true, false, 6, true, oSection.Tables, oSection.Fields, PririZa.Functions.GenFunctions(), oSection.Variables, (Vulcan.__Array)null, true)) {
						var oColDef = (rpGraphColumn)(object)Vulcan.__Usual.ToObject(oGraph.aCols.__GetElement(0));
						cValue = oDlg2.Expression;
						// Inserts at the clicked column's one-based position, with the expression
						// doubling as the title.
						var oCol = oGraph.InsertColumn(new Vulcan.__Array(new Vulcan.__Usual[] {(Vulcan.__Usual)cValue, (Vulcan.__Usual)cValue, oSection.ExpBlk((Vulcan.__Array)null, 0u, (Vulcan.__Array)null, 0u, cValue)}), (int)this.oItem.nPos);
						WelnoRix.Functions.CopyGraphFont(oCol.oTitleFont, oColDef.oTitleFont);
						this.oDCColsListBox.SetHierarchy(this.BuildHierarchy());
						this.lChanged = true;
					}
				}
				else if (wParam == 2u) {
					oGraph.DeleteColumn((int)this.oItem.nPos);
					this.oDCColsListBox.SetHierarchy(this.BuildHierarchy());
					this.lChanged = true;
				}
				else if (wParam == 3u) {
					var oDlg2 = new rpExpBuilderDlg(new Vulcan.__Usual[] {Vulcan.__Usual.op_Implicit((object)this)});
					if (oDlg2.InitParams("Data Value Expression", oSection, "", true, false, 6, true, oSection.Tables, oSection.Fields, PririZa.Functions.GenFunctions(), oSection.Variables, (Vulcan.__Array)null, true)) {
						cValue = oDlg2.Expression;
						// SetNextGetValue receives the expression and its compiled block, with no
						// slot number given.
						this.oItem.oCol.SetNextGetValue(new Vulcan.__Array(new Vulcan.__Usual[] {(Vulcan.__Usual)cValue, oSection.ExpBlk((Vulcan.__Array)null, 0u, (Vulcan.__Array)null, 0u, cValue)}));
						this.oDCColsListBox.SetHierarchy(this.BuildHierarchy());
						this.lChanged = true;
					}
				}
			}
			else if (this.oItem.nID == 5u) {
				var oCol = this.oItem.oCol;
				var oDlg = new rpGWColTitleDlg(new Vulcan.__Usual[] {Vulcan.__Usual.op_Implicit((object)this)});
				if (oDlg.InitParams(oCol.Title)) {
					oCol.Title = oDlg.Title;
					this.oDCColsListBox.SetHierarchy(this.BuildHierarchy());
					this.lChanged = true;
				}
			}
			else {
				var oCol = this.oItem.oCol;
				var oDlg = new rpExpBuilderDlg(new Vulcan.__Usual[] {Vulcan.__Usual.op_Implicit((object)this)});
				if (oDlg.InitParams("Data Value Expression", oSection, oCol.GetValueExp((int)this.oItem.nID), true, false, 6, true, oSection.Tables, oSection.Fields, PririZa.Functions.GenFunctions(), oSection.Variables, (Vulcan.__Array)null, true)) {
					cValue = oDlg.Expression;
					oCol.SetGetValue(new Vulcan.__Array(new Vulcan.__Usual[] {(Vulcan.__Usual)cValue, oSection.ExpBlk((Vulcan.__Array)null, 0u, (Vulcan.__Array)null, 0u, cValue)}), (int)this.oItem.nID);
					this.oDCColsListBox.SetHierarchy(this.BuildHierarchy());
					this.lChanged = true;
				}
			}
		}

		public override unsafe int OnContextMenu(CalvaVex.Classmate.cEvent oEvent) {
			// Acts only when the event comes from the columns list and a node is selected; the
			// assignment also stores that node in the oItem field for Menu_Select.
			if ((int)oEvent.wParam == (int)((CalvaVex.Classmate.cWindow)this.oDCColsListBox).Handle(0u) && (this.oItem = (rpGWColCfgItem)(object)this.oDCColsListBox.CurrentObject) != null) {
				uint nID = 0u;
				var oMenu = new CalvaVex.Classmate.cPopupMenu(new Vulcan.__Usual[] {Vulcan.__Usual.op_Implicit((object)this)});
				// This local menu item hides the oItem field and is reused for each entry,
				// changing only its ID, caption and type between AddItem calls.
				var oItem = new CalvaVex.Classmate.cMenuItem();
				oItem.State = 0u;
				oItem.symCommand = new Vulcan.__Symbol("MENU_SELECT");
				if (this.oItem.nID == 999999u) {
					oItem.MenuID = ++nID;
					oItem.Caption = "Add Column";
					oMenu.AddItem(oItem);
				}
				else if (this.oItem.nID == 0u) {
					oItem.MenuID = ++nID;
					oItem.Caption = "Insert Column";
					oMenu.AddItem(oItem);
					oItem.MenuID = ++nID;
					oItem.Caption = "Delete Column";
					oMenu.AddItem(oItem);
					// "Add Data Value" is offered only while the fourth value slot is still empty.
					if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)this.oItem.oCol.cGetValue4)) {
						oItem.Type = 2048u;
						oMenu.AddItem(oItem);
						oItem.Type = 0u;
						oItem.MenuID = ++nID;
						oItem.Caption = "Add Data Value";
						oMenu.AddItem(oItem);
					}
				}
				else if (this.oItem.nID == 5u) {
					oItem.MenuID = ++nID;
					oItem.Caption = "Edit Title";
					oMenu.AddItem(oItem);
				}
				else {
					oItem.MenuID = ++nID;
					oItem.Caption = "Edit Expression";
					oMenu.AddItem(oItem);
				}
				// The popup is destroyed right after ShowAsPopup returns.
				oMenu.ShowAsPopup((CalvaVex.Classmate.cWindow)this, (CalvaVex.Classmate.cPoint)null);
				oMenu.Destroy();
			}
			return 0;
		}

		public override int OnDestroy(CalvaVex.Classmate.cEvent oEvent) {
			((CalvaVex.Classmate.cBaseDialog)this.FieldListDialog).EndDialog(0);
			return base.OnDestroy(oEvent);
		}

		public override void Refresh() {
			this.oDCColsListBox.SetHierarchy(this.BuildHierarchy());
		}

		public override void TabExiting() {
			((CalvaVex.Classmate.cWindow)this.FieldListDialog).Hide();
			// The sample graph's data is zapped and fetched again only when an edit set lChanged.
			if (this.lChanged) {
				var oGraph = this.SampleGraph;
				oGraph.Zap();
				oGraph.Fetch();
			}
		}

		public override void TabSelected() {
			// lStable stays false while the controls are being filled, and lChanged is cleared so
			// only later edits count.
			this.lStable = false;
			this.lChanged = false;
			var oGraph = this.SampleGraph;
			var oAxisX = oGraph.oAxisX;
			this.oDCColsListBox.SetHierarchy(this.BuildHierarchy());
			((CalvaVex.Classmate.cTextControl)this.oDCXAxisLabelEdit).TextValue = oAxisX.cGetLabel;
			var oSection = this.ActiveSection;
			// The field list is filled for the active section on each selection, even when it is
			// not shown.
			this.FieldListDialog.InitFieldList(oSection);
			if (this.oDCFieldListBtn.Checked) {
				((CalvaVex.Classmate.cDialog)this.FieldListDialog).Show(1);
			}
			this.lStable = true;
		}

		public virtual void XAxisLabelBtn() {
			var oGraph = this.SampleGraph;
			var oAxisX = oGraph.oAxisX;
			var oSection = this.ActiveSection;
			var cValue = "";
			var oDlg = new rpExpBuilderDlg(new Vulcan.__Usual[] {Vulcan.__Usual.op_Implicit((object)this)});
			// The builder opens with the current edit text, so an expression typed by hand is
			// kept.
			cValue = ((CalvaVex.Classmate.cTextControl)this.oDCXAxisLabelEdit).TextValue;
			if (oDlg.InitParams(PririZa.Functions.rpLangString(5038u), oSection, cValue, true, true, 0, true, oSection.Tables, oSection.Fields, PririZa.Functions.GenFunctions(), oSection.Variables, (Vulcan.__Array)null, true)) {
				cValue = oDlg.Expression;
				((CalvaVex.Classmate.cTextControl)this.oDCXAxisLabelEdit).TextValue = cValue;
				oAxisX.cGetLabel = cValue;
				// The axis stores both the label text and a compiled block built from it, so the
				// two stay matched.
				oAxisX.bGetLabel = oSection.ExpBlk((Vulcan.__Array)null, 0u, (Vulcan.__Array)null, 0u, cValue);
				this.lChanged = true;
			}
		}
	}
}
