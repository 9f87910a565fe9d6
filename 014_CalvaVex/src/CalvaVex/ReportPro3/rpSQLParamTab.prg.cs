/*
 * Lets the user edit a grid of SQL query parameters, where each row holds a name and an
 * expression. InitParams must run before SQLParams or any cell edit, because it binds the query
 * and report section those use; it also loads the query's existing parameters. AddBtn creates rows
 * with generated names. OnListViewItemChange checks each edited name and expression, and can open
 * an expression builder for the second column. SQLParams reads the grid back into new
 * rpSQLParameter objects and compiles a block for each expression.
 */
#pragma warning disable 1591

namespace CalvaVex.ReportPro3 {
	using Vulcan;
	using VulcanRTFuncs;
	using CalvaVex.Classmate;

	
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
	public partial class rpSQLParamTab : rpDialog{
		protected cGrid oDCParamGrid;
		protected cSpeedButton oCCAddBtn;
		protected cSpeedButton oCCDeleteBtn;
		protected rpSQLQuery oQuery;
		protected rpBaseSection oSection;
		
		/// <summary>
		/// Builds a name that no row uses yet. It starts from the row count plus one and steps
		/// upward while Seek still finds a row with that name. For example, with rows P1 and P3 the
		/// first try is "P3", which is taken, so the new row gets "P4".
		/// </summary>
		public virtual void AddBtn() {
			int nI;
			string cName = "";
			nI = ((cListView)this.oDCParamGrid).ItemCount + 1;
			cName = string.Concat("P", CalvaVex_Classmate_Function.Functions.Int2Str(nI));
			while (((cListView)this.oDCParamGrid).Seek(-1, cName, true) != null) {
				nI = nI + 1;
				cName = string.Concat("P", CalvaVex_Classmate_Function.Functions.Int2Str(nI));
			}
			cListViewItem oItem = new cListViewItem();
			oItem.ItemIndex = -1;
			oItem.ImageIndex = -1;
			oItem.StateImageIndex = -1;
			oItem.OverlayImageIndex = -1;
			oItem.DropTarget = false;
			oItem.Focused = true;
			oItem.Selected = true;
			// The new row has two cells: the generated name and an empty expression.
			oItem.aText = new __Array(new __Usual[2] { cName, "" });
			this.oDCParamGrid.AddItem(oItem);
			// Puts the cell editor on the name column. EnableControls runs first so Delete is
			// enabled before editing starts.
			this.oDCParamGrid.ColumnNo = 0;
			this.EnableControls();
			this.oDCParamGrid.EditCell();
		}
		
		/// <summary>
		/// Adds the name column, then the wider expression column. The expression column gets
		/// ExtEditMode 3, and OnListViewItemChange checks that mode before opening the expression
		/// builder. The same column object is changed and added a second time.
		/// </summary>
		public override cWindow PostInit(cWindow oParent, __Usual uExtra) {
			cListViewColumn oCol = new cListViewColumn();
			oCol.Caption = PririZa.Functions.rpLangString(5059U);
			oCol.Width = 10;
			oCol.ColumnIndex = -1;
			oCol.Alignment = 0U;
			oCol.ExtEditMode = 0;
			((cListView)this.oDCParamGrid).AddColumn(oCol);
			oCol.Caption = PririZa.Functions.rpLangString(5060U);
			oCol.Width = 40;
			oCol.Alignment = 0U;
			oCol.ExtEditMode = 3;
			((cListView)this.oDCParamGrid).AddColumn(oCol);
			((cControl)this.oCCAddBtn).ToolTipText = PririZa.Functions.rpLangString(5061U);
			((cControl)this.oCCDeleteBtn).ToolTipText = PririZa.Functions.rpLangString(5062U);
			return this;
		}
		
		public virtual void EnableControls() {
			((cWindow)this.oCCDeleteBtn).Enabled = ((cListView)this.oDCParamGrid).ItemCount > 0;
		}
		
		public override int OnListViewKeyDown(cListViewKeyEvent oEvent) {
			int nKeyCode = (int)oEvent.KeyCode;
			// Space and Enter only open the editor. Any other key code above 31 opens the editor
			// and then posts the key to it, so the typed character lands in the new editor. The
			// handler returns 1 for every key.
			if (nKeyCode == 32 || nKeyCode == 13) {
				this.oDCParamGrid.EditCell();
			} else if (nKeyCode > 31) {
				this.oDCParamGrid.EditCell();
				cGridEdit oEdit = (cGridEdit)((cListView)this.oDCParamGrid).Edit;
				if (oEdit != null) {
					((cWindow)oEdit).PostMessage(256U, (int)oEvent.KeyCode, 0);
				}
			}
			return 1;
		}
		
		public virtual void DeleteBtn() {
			this.oDCParamGrid.DeleteItem((uint)this.oDCParamGrid.RowNo);
			this.EnableControls();
		}
		
		/// <summary>
		/// Builds a new array on each read, and an empty grid gives an empty array. The section's
		/// fields and variables are read once before the loop and shared by every ExpBlk call.
		/// </summary>
		public virtual __Array SQLParams {
			get {
				__Array aParams;
				int nTuples = ((cListView)this.oDCParamGrid).ItemCount - 1;
				if (nTuples < 0) {
					aParams = new __Array(new __Usual[0]);
				} else {
					__Array aFlds = this.oSection.Fields;
					uint dwFldLen = VulcanRTFuncs.Functions.ALen(aFlds);
					__Array aVars = this.oSection.Variables;
					uint dwVarLen = VulcanRTFuncs.Functions.ALen(aVars);
					aParams = new __Array(new __Usual[0]);
					for (int nI = 0; nI <= nTuples; nI += 1) {
						cListViewItem oItem = ((cListView)this.oDCParamGrid).GetItem((uint)nI);
						rpSQLParameter oParam = new rpSQLParameter();
						oParam.cName = (string)oItem.aText.__GetElement(0);
						oParam.cExp = (string)oItem.aText.__GetElement(1);
						// An empty expression gets a NIL block and is not compiled.
						if (VulcanRTFuncs.Functions.Empty(oParam.cExp)) {
							oParam.bBlk = Vulcan.__Usual._NIL;
						} else {
							oParam.bBlk = this.oSection.ExpBlk(aFlds, dwFldLen, aVars, dwVarLen, oParam.cExp);
						}
						VulcanRTFuncs.Functions.AAdd(aParams, (__Usual)oParam);
					}
				}
				return aParams;
			}
		}
		
		public virtual bool InitParams(rpSQLQuery oQuery) {
			this.cHelpTopic = "SQL Select Statement - Parameters Tab";
			this.oQuery = oQuery;
			rpDataSource oDataSource = oQuery.oDataSource;
			this.oSection = oDataSource.oSection;
			// One item object is reused for every row: its two text elements are overwritten
			// before each AddItem.
			cListViewItem oItem = new cListViewItem();
			oItem.ItemIndex = -1;
			oItem.ImageIndex = -1;
			oItem.StateImageIndex = -1;
			oItem.OverlayImageIndex = -1;
			oItem.aText = new __Array(new __Usual[2] { "", "" });
			// The loop counts from 1 and subtracts 1 when reading, because the array elements are
			// read from index 0.
			for (uint dwIt = 1U; dwIt <= VulcanRTFuncs.Functions.ALen(oQuery.aSQLParams); dwIt += 1U) {
				rpSQLParameter oParam = (rpSQLParameter)__Usual.ToObject(oQuery.aSQLParams.__GetElement((int)dwIt - 1));
				oItem.aText.__SetElement(oParam.cName, 0);
				oItem.aText.__SetElement(oParam.cExp, 1);
				this.oDCParamGrid.AddItem(oItem);
			}
			this.EnableControls();
			return true;
		}
		
		public override int OnListViewItemChange(cListViewItemChangeEvent oEvent) {
			int nI;
			if (oEvent.EditBeginning) {
				int nRow = this.oDCParamGrid.RowNo;
				int nCol = this.oDCParamGrid.ColumnNo;
				// To collect the tables and fields offered in the builder, the query's field list
				// is emptied and lRejectAddInfo2List is set before the table list is rebuilt. Both
				// are restored and the list is rebuilt again, so the query ends in its earlier
				// state. Skipping the second rebuild would leave the list built under the
				// temporary settings.
				if ((nCol == 1) && (this.oDCParamGrid.ExtEditMode == 3)) {
					__Array aMain = this.oQuery.aFlds;
					this.oQuery.aFlds = new __Array(new __Usual[0]);
					this.oQuery.lRejectAddInfo2List = true;
					this.oSection.oDataSource.RebuildTableList();
					__Array aAddTable = this.oSection.Tables;
					__Array aAddField = this.oSection.Fields;
					this.oQuery.lRejectAddInfo2List = false;
					this.oSection.oDataSource.RebuildTableList();
					this.oQuery.aFlds = aMain;
					rpExpBuilderDlg oDlg = new rpExpBuilderDlg(this);
					// The cell is only overwritten when the builder's InitParams returns true.
					if (oDlg.InitParams(PririZa.Functions.rpLangString(5055U), this.oSection, this.oDCParamGrid.GetCellText(nRow, nCol), true, false, 0, true, aAddTable, aAddField, PririZa.Functions.GenFunctions(), this.oSection.Variables, (__Array)null, true)) {
						this.oDCParamGrid.SetCellText((uint)nRow, (uint)nCol, oDlg.Expression);
					}
				}
			} else if (oEvent.EditEnding && !oEvent.EditCanceled) {
				cWindow oCtl;
				string cParam;
				int nRow = this.oDCParamGrid.RowNo;
				int nCol = this.oDCParamGrid.ColumnNo;
				// Names are compared after UpperTrim, so "p1 " clashes with "P1". An empty or
				// duplicate name shows an error and returns 0, and the base handler is not called.
				if (nCol == 0) {
					oCtl = (cWindow)((cListView)this.oDCParamGrid).Edit;
					cParam = CalvaVex_Classmate_Function.Functions.UpperTrim(((cTextControl)oCtl).TextValue);
					if (VulcanRTFuncs.Functions.Empty(cParam)) {
						PririZa.Functions.ErrorMsg(this, PririZa.Functions.rpLangString(4203U), PririZa.Functions.rpLangString(5056U));
						return 0;
					}
					int nTuples = ((cListView)this.oDCParamGrid).ItemCount - 1;
					for (nI = 0; nI <= nTuples; nI += 1) {
						if ((nI != nRow) && cParam == CalvaVex_Classmate_Function.Functions.UpperTrim(this.oDCParamGrid.GetCellText(nI, 0))) {
							PririZa.Functions.ErrorMsg(this, PririZa.Functions.rpLangString(4203U), PririZa.Functions.rpLangString(5057U));
							return 0;
						}
					}
				} else if ((nCol == 1) && (this.oDCParamGrid.ExtEditMode != 3)) {
					oCtl = (cWindow)((cListView)this.oDCParamGrid).Edit;
					cParam = ((cTextControl)oCtl).TextValue;
					if (VulcanRTFuncs.Functions.IsNil(this.oSection.ExpBlk(null, 0U, null, 0U, cParam))) {
						this.oDCParamGrid.SetCellText((uint)nRow, (uint)nCol, cParam);
						PririZa.Functions.InfoMsg(this, PririZa.Functions.rpLangString(4143U), PririZa.Functions.rpLangString(5058U));
					}
				}
			}
			return base.OnListViewItemChange(oEvent);
		}
	}
}
#pragma warning restore 1591
