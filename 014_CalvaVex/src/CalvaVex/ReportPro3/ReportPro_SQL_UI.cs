using System;
using System.Runtime.InteropServices;
using CalvaVex.Classmate;
using Vulcan;

namespace CalvaVex.ReportPro3 {
	/// <summary> SQL Query "SQL Select Statement" Tab </summary>
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
		public partial class rpSQLSelectTab : rpDialog {
		#region Fields
		/// <summary> Class rpSQLSelectTab member variable: oCCSelectBtn  </summary>
		public cPushButton oCCSelectBtn;
		
		/// <summary> Class rpSQLSelectTab member variable: oDCColEdit  </summary>
		public cMultiLineEdit oDCColEdit;
		
		/// <summary> Class rpSQLSelectTab member variable: oDCCommaStarText  </summary>
		public cTextControl oDCCommaStarText;
		
		/// <summary> Class rpSQLSelectTab member variable: oDCFromText  </summary>
		public cTextControl oDCFromText;
		
		/// <summary> Class rpSQLSelectTab member variable: oDCTablesEdit  </summary>
		public cSingleLineEdit oDCTablesEdit;
		
		/// <summary> Class rpSQLSelectTab member variable: oDCWhereText  </summary>
		public cTextControl oDCWhereText;
		
		/// <summary> Class rpSQLSelectTab member variable: oDCRelEdit  </summary>
		public cMultiLineEdit oDCRelEdit;
		
		/// <summary> Class rpSQLSelectTab member variable: oCCFilterBtn  </summary>
		public cPushButton oCCFilterBtn;
		
		/// <summary> Class rpSQLSelectTab member variable: oDCFilterEdit  </summary>
		public cMultiLineEdit oDCFilterEdit;
		
		/// <summary> Class rpSQLSelectTab member variable: oCCGroupBtn  </summary>
		public cPushButton oCCGroupBtn;
		
		/// <summary> Class rpSQLSelectTab member variable: oDCGroupByEdit  </summary>
		public cSingleLineEdit oDCGroupByEdit;
		
		/// <summary> Class rpSQLSelectTab member variable: oCCHavingBtn  </summary>
		public cPushButton oCCHavingBtn;
		
		/// <summary> Class rpSQLSelectTab member variable: oDCHavingEdit  </summary>
		public cSingleLineEdit oDCHavingEdit;
		
		/// <summary> Class rpSQLSelectTab member variable: oCCSortBtn  </summary>
		public cPushButton oCCSortBtn;
		
		/// <summary> Class rpSQLSelectTab member variable: oDCSortEdit  </summary>
		public cSingleLineEdit oDCSortEdit;
		
		/// <summary> Class rpSQLSelectTab member variable: oCCUnionBtn  </summary>
		public cPushButton oCCUnionBtn;
		
		/// <summary> Class rpSQLSelectTab member variable: oDCUnionEdit  </summary>
		public cMultiLineEdit oDCUnionEdit;
		
		/// <summary> Class rpSQLSelectTab member variable: oDCDistinctBtn  </summary>
		public cCheckBox oDCDistinctBtn;
		
		/// <summary> Class rpSQLSelectTab member variable: oDCNullAsDefault  </summary>
		public cCheckBox oDCNullAsDefault;
		
		/// <summary> Class rpSQLSelectTab member variable: oDCDelimText  </summary>
		public cTextControl oDCDelimText;
		
		/// <summary> Class rpSQLSelectTab member variable: oDCDelimiterEdit  </summary>
		public cSingleLineEdit oDCDelimiterEdit;
		
		/// <summary> Class rpSQLSelectTab member variable: lStable  </summary>
		protected bool lStable;
		#endregion
		#region Methods
		/// <summary> Event method for filter button</summary>
		/// <remarks>opens the filter expresssion builder</remarks>
		public virtual void FilterBtn() {
			__Array aParams;
			rpSQLSelectDlg oParent = (rpSQLSelectDlg) this.oParent;
			aParams = oParent.SQLParams;
			rpExpBuilderDlg oExpBuilderDlg = new rpExpBuilderDlg(this);
			if(oExpBuilderDlg.InitParams(PririZa.Functions.rpLangString(4650),
				   (rpBaseSection) Section,
				   oDCFilterEdit.TextValue,
				   false,
				   true,
				   0,
				   true,
				   new __Array(new __Usual[] { __Usual.op_Implicit(SQLQuery) }),
				   SQLQueryFields,
				   (__Array)null,
				   (__Array)null,
				   aParams,
				   false)) {
				oDCFilterEdit.TextValue = oExpBuilderDlg.Expression;
			}
		}
		
		/// <summary> Returns the section that currently has the focus </summary>
		public virtual object Section {
			get {
				rpSQLQuery oSQLQuery = (rpSQLQuery) SQLQuery;
				rpDataSource oDataSource = (rpDataSource) oSQLQuery.oDataSource;
				return oDataSource.oSection;
			}
		}
		
		/// <summary> Event method for Having button</summary>
		/// <remarks>opens the Having expresssion builder</remarks>
		public virtual void HavingBtn() {
			rpExpBuilderDlg oExpBuilderDlg = new rpExpBuilderDlg(this);
			if(oExpBuilderDlg.InitParams(PririZa.Functions.rpLangString(4881),
				   (rpBaseSection) Section,
				   oDCHavingEdit.TextValue,
				   false,
				   true,
				   0,
				   true,
				   new __Array(new __Usual[] { __Usual.op_Implicit(SQLQuery) }),
				   SQLQueryFields,
				   (__Array)null,
				   (__Array)null,
				   (__Array)null,
				   false)) {
				oDCHavingEdit.TextValue = oExpBuilderDlg.Expression;
			}
		}
		
		/// <summary> Event method for Group button</summary>
		/// <remarks>opens the Group expresssion builder</remarks>
		public virtual void GroupBtn() {
			rpExpBuilderDlg oExpBuilderDlg = new rpExpBuilderDlg(this);
			if(oExpBuilderDlg.InitParams(PririZa.Functions.rpLangString(4880),
				   (rpBaseSection) Section,
				   oDCGroupByEdit.TextValue,
				   false,
				   true,
				   0,
				   true,
				   new __Array(new __Usual[] { __Usual.op_Implicit(SQLQuery) }),
				   SQLQueryFields,
				   (__Array)null,
				   (__Array)null,
				   (__Array)null,
				   false)) {
				oDCGroupByEdit.TextValue = oExpBuilderDlg.Expression;
			}
		}
		
		/// <summary> Method to initialize dialog (set parameters and data ref.s)</summary>
		/// <param name="oSQLQuery"> SQL Query reference object</param>
		public virtual bool InitParams(rpSQLQuery oSQLQuery) {
			cHelpTopic = "SQL Select Statement - Query Tab";
			oCCSelectBtn.Caption = PririZa.Functions.rpLangString(4888);
			oDCFromText.Caption = PririZa.Functions.rpLangString(4878);
			oDCWhereText.Caption = PririZa.Functions.rpLangString(4892);
			oCCFilterBtn.Caption = PririZa.Functions.rpLangString(4877);
			oCCGroupBtn.Caption = PririZa.Functions.rpLangString(4880);
			oCCHavingBtn.Caption = PririZa.Functions.rpLangString(4881);
			oCCSortBtn.Caption = PririZa.Functions.rpLangString(4882);
			oCCUnionBtn.Caption = PririZa.Functions.rpLangString(4891);
			oDCDistinctBtn.Caption = PririZa.Functions.rpLangString(4875);
			oDCNullAsDefault.Caption = PririZa.Functions.rpLangString(4872);
			oDCDelimText.Caption = PririZa.Functions.rpLangString(4874);
			lStable = false;
			oDCDistinctBtn.Checked = oSQLQuery.lSQLDistinct;
			oDCColEdit.TextValue = oSQLQuery.cSQLUserCols;
			oDCNullAsDefault.Checked = oSQLQuery.lNullAsDefault;
			
			oDCTablesEdit.TextValue = oSQLQuery.cSQLFrom;
			oDCRelEdit.TextValue = oSQLQuery.cSQLWhere;
			
			oDCFilterEdit.TextValue = oSQLQuery.cSQLFilter;
			oDCGroupByEdit.TextValue = oSQLQuery.cSQLGroupBy;
			oDCHavingEdit.TextValue = oSQLQuery.cSQLHaving;
			oDCSortEdit.TextValue = oSQLQuery.cSQLOrderBy;
			oDCUnionEdit.TextValue = oSQLQuery.cSQLUnion;
			oDCDelimiterEdit.TextValue = oSQLQuery.cSQLColDelim;
			lStable = true;
			
			return true;
		}
		
		/// <summary> Event handled method for edit controls</summary>
		/// <param name="oEvent"> Event description for oEvent goes here</param>
		public override int OnEditChange(cControlEvent oEvent) {
			rpSQLTable oPrimary = (rpSQLTable) __Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(this.SQLQuery,
				   "oPrimary"));
			if ((lStable) && (oEvent.Control == oDCDelimiterEdit)) {
				oDCTablesEdit.TextValue = BrariRo.Functions.CreateFromClause(oPrimary, oDCDelimiterEdit.TextValue);
				oDCRelEdit.TextValue = BrariRo.Functions.CreateTableWhereClause(oPrimary, oDCDelimiterEdit.TextValue);
			}
			return base.OnEditChange(oEvent);
		}
		
		/// <summary> Event method for Select button</summary>
		/// <remarks>opens the selection columns expresssion builder</remarks>
		public virtual void SelectBtn() {
			rpExpBuilderDlg oExpBuilderDlg = new rpExpBuilderDlg(this);
			if(oExpBuilderDlg.InitParams(PririZa.Functions.rpLangString(4888),
				   (rpBaseSection) Section,
				   oDCColEdit.TextValue,
				   false,
				   true,
				   0,
				   true,
				   new __Array(new __Usual[] { __Usual.op_Implicit(SQLQuery) }),
				   SQLQueryFields,
				   (__Array)null,
				   (__Array)null,
				   (__Array)null,
				   false)) {
				oDCColEdit.TextValue = oExpBuilderDlg.Expression;
			}
		}
		
		/// <summary> Event method for Sort button</summary>
		/// <remarks>opens the Sort expresssion builder</remarks>
		public virtual void SortBtn() {
			rpExpBuilderDlg oExpBuilderDlg = new rpExpBuilderDlg(this);
			if(oExpBuilderDlg.InitParams(PririZa.Functions.rpLangString(4709),
				   (rpBaseSection) Section,
				   oDCSortEdit.TextValue,
				   false,
				   true,
				   0,
				   true,
				   new __Array(new __Usual[] { __Usual.op_Implicit(SQLQuery) }),
				   SQLQueryFields,
				   (__Array)null,
				   (__Array)null,
				   (__Array)null,
				   false)) {
				oDCSortEdit.TextValue = oExpBuilderDlg.Expression;
			}
		}
		
		/// <summary> Returns a pointer to the source SQL Query object</summary>
		public virtual object SQLQuery {
			get {
				rpSQLSelectDlg oParent = (rpSQLSelectDlg) this.oParent;
				return oParent.SQLQuery;
			}
		}
		
		/// <summary> Returns an array of fields for the current document</summary>
		public virtual __Array SQLQueryFields {
			get {
				rpSQLQuery oSQLQuery;
				string cColDelimiter = "";
				string cColDelimiterX2 = "";
				string cFieldAlias = "";
				__Array aFields;
				__Array aFieldInfo = __Array.__ArrayNew(0);
				
				
				oSQLQuery = (rpSQLQuery) this.SQLQuery;
				
				
				cColDelimiter = oSQLQuery.cSQLColDelim;
				cColDelimiterX2 = cColDelimiter + "." + cColDelimiter;
				
				aFields = oSQLQuery.aFlds;
				
				
				uint nCount = VulcanRTFuncs.Functions.ALen(aFields);
				for(uint m = 1; m <= nCount; m++) {
					rpSQLField oField = (rpSQLField) __Usual.ToObject(aFields.__GetElement((int) m - 1));
					oField = (rpSQLField) oField.Clone();
					rpSQLTable oSQLTable = oField.oSQLTable;
					
					if(VulcanRTFuncs.Functions.Empty(oSQLTable.cAlias)) {
						cFieldAlias = oSQLTable.cTable;
					} else {
						cFieldAlias = oSQLTable.cAlias;
					}
					cFieldAlias = cFieldAlias + "." + oField.cName;
					
					oField.cAbsName = cColDelimiter + VulcanRTFuncs.Functions.StrTran(cFieldAlias,
						   ".",
						   cColDelimiterX2) + cColDelimiter;
					VulcanRTFuncs.Functions.AAdd(aFieldInfo, oField);
				}
				return aFieldInfo;
			}
		}
		
		/// <summary> Event method for Union button</summary>
		/// <remarks>opens the Union expresssion builder</remarks>
		public virtual void UnionBtn() {
			rpExpBuilderDlg oExpBuilderDlg = new rpExpBuilderDlg(this);
			if(oExpBuilderDlg.InitParams(PririZa.Functions.rpLangString(4891),
				   (rpBaseSection) Section,
				   oDCUnionEdit.TextValue,
				   false,
				   true,
				   0,
				   true,
				   new __Array(new __Usual[] { __Usual.op_Implicit(SQLQuery) }),
				   SQLQueryFields,
				   (__Array)null,
				   (__Array)null,
				   (__Array)null,
				   false)) {
				oDCUnionEdit.TextValue = oExpBuilderDlg.Expression;
			}
		}
		#endregion
	}
	
	/// <summary> SQL Query "Show SQL Statement" Tab </summary>
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
		public partial class rpSQLShowSQLTab : rpDialog {
		#region Fields
		/// <summary> Class rpSQLShowSQLTab member variable: oDCSQLEdit  </summary>
		public cMultiLineEdit oDCSQLEdit;
		#endregion
		#region Methods
		/// <summary> Method to initialize dialog (set parameters and data references)</summary>
		/// <param name="oParent"> Parent Window reference object</param>
		/// <param name="uExtra"> as Usual</param>
		public override cWindow PostInit(cWindow oParent, __Usual uExtra) {
			cHelpTopic = "SQL Select Statement - Generated SQL Tab";
			return this;
		}
		#endregion
	}
	
	/// <summary> Wait dialog </summary>
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
		public partial class rpSQLExecWaitDlg : rpDialog {
		#region Fields
		/// <summary> Class rpSQLExecWaitDlg member variable: oDCMessage  </summary>
		protected cTextControl oDCMessage;
		
		/// <summary> Class rpSQLExecWaitDlg member variable: oCCCancelBtn  </summary>
		protected cPushButton oCCCancelBtn;
		
		/// <summary> Class rpSQLExecWaitDlg member variable: oStmt </summary>
		protected rpSQLStatement oStmt;
		
		/// <summary> Class rpSQLExecWaitDlg member variable: nCycle </summary>
		protected uint nCycle;
		
		/// <summary> Class rpSQLExecWaitDlg member variable: oPointer1 </summary>
		protected cPointer oPointer1;
		
		/// <summary> Class rpSQLExecWaitDlg member variable: oPointer2 </summary>
		protected cPointer oPointer2;
		
		/// <summary> Class rpSQLExecWaitDlg member variable: oPointer3 </summary>
		protected cPointer oPointer3;
		
		/// <summary> Class rpSQLExecWaitDlg member variable: oPointer4 </summary>
		protected cPointer oPointer4;
		#endregion
		#region Methods
		/// <summary> Event method for Cancel button: cancels the running statement</summary>
		public override void CancelBtn() {
			oDCMessage.Caption = PririZa.Functions.rpLangString(4165);
			oDCMessage.Repaint();
			oDCMessage.UpdateWindow();
			oStmt.AsyncCancel();
		}
		
		/// <summary> Method to initialize dialog (set parameters and data ref.s)</summary>
		/// <param name="oSQLStatement"> SQL statement object</param>
		public virtual bool InitParams(rpSQLStatement oSQLStatement) {
			oStmt = oSQLStatement;
			oDCMessage.Caption = PririZa.Functions.rpLangString(4164);
			oCCCancelBtn.Caption = PririZa.Functions.rpLangString(4002);
			oPointer1 = new WaitCursorPointer1();
			oPointer2 = new WaitCursorPointer2();
			oPointer3 = new WaitCursorPointer3();
			oPointer4 = new WaitCursorPointer4();
			nCycle = 1;
			this.Pointer = new cPointer((__Usual) (IntPtr) 32512);
			this.SetTimer(1000);
			this.Show(1);
			return true;
		}
		
		/// <summary> Animates the cursor and polls the asynchronous statement</summary>
		/// <param name="oEvent"> Event description for oEvent goes here</param>
		public override int OnTimer(cEvent oEvent) {
			if (nCycle == 1) {
				this.Pointer = oPointer1;
			} else {
				if (nCycle == 2) {
					this.Pointer = oPointer2;
				} else {
					if (nCycle == 3) {
						this.Pointer = oPointer3;
					} else {
						this.Pointer = oPointer4;
						nCycle = 0;
					}
				}
			}
			nCycle++;
			short nStatus = oStmt.AsyncExecute();
			if ((nStatus != 2)) {
				this.KillTimer();
				this.EndDialog(nStatus);
			}
			return base.OnTimer(oEvent);
		}
		#endregion
	}
		
		/// <summary> Login dialog </summary>
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
		public partial class rpSQLLoginDlg : rpDialog {
		#region Fields
		/// <summary> Class rpSQLLoginDlg member variable: oDCUserID  </summary>
		protected cSingleLineEdit oDCUserID;
		
		/// <summary> Class rpSQLLoginDlg member variable: oDCUserIDText  </summary>
		protected cTextControl oDCUserIDText;
		
		/// <summary> Class rpSQLLoginDlg member variable: oDCPassword  </summary>
		protected cSingleLineEdit oDCPassword;
		
		/// <summary> Class rpSQLLoginDlg member variable: oDCPasswordText  </summary>
		protected cTextControl oDCPasswordText;
		
		/// <summary> Class rpSQLLoginDlg member variable: oCCOkBtn  </summary>
		protected cPushButton oCCOkBtn;
		
		/// <summary> Class rpSQLLoginDlg member variable: oCCCancelBtn  </summary>
		protected cPushButton oCCCancelBtn;
		
		/// <summary> Class rpSQLLoginDlg member variable: oSQLQuery  </summary>
		protected rpSQLQuery oSQLQuery;
		
		/// <summary> Class rpSQLLoginDlg member variable: lConnect  </summary>
		protected bool lConnect;
		#endregion
		#region Methods
		/// <summary> Method to initialize dialog (set parameters and data ref.s)</summary>
		/// <param name="oSQLQuery">Reference to SQLQuery Object</param>
		/// <param name="lConnect">Dialog for connection (or disconnection)?</param>
		public virtual bool InitParams(rpSQLQuery oSQLQuery, bool lConnect) {
			this.oSQLQuery = oSQLQuery;
			this.lConnect = lConnect;
			if (lConnect) {
				this.Caption = PririZa.Functions.rpLangString(4064) + " " + VulcanRTFuncs.Functions.AllTrim(this.oSQLQuery.cAbsName);
			} else {
				this.Caption = PririZa.Functions.rpLangString(4068) + " " + VulcanRTFuncs.Functions.AllTrim(this.oSQLQuery.cAbsName);
			}
			oDCUserIDText.Caption = PririZa.Functions.rpLangString(4142);
			oDCPasswordText.Caption = PririZa.Functions.rpLangString(4069);
			oCCOkBtn.Caption = PririZa.Functions.rpLangString(4005);
			oCCCancelBtn.Caption = PririZa.Functions.rpLangString(4002);
			
			oDCUserID.TextValue = PririZa.Functions.Decrypt(this.oSQLQuery.cUserID,
				   "ENCRYPTION_KEY_PLACEHOLDER");
			oDCPassword.TextValue = PririZa.Functions.Decrypt(this.oSQLQuery.cPassword,
				   "ENCRYPTION_KEY_PLACEHOLDER");
			
			oDCUserID.SetFocus();
			this.Show(1);
			return Result == 1;
		}
		
		/// <summary> Event method for OK button: connects if required, then closes the dialog</summary>
		public override void OkBtn() {
			bool lSkipConnect = !lConnect;
			if (lSkipConnect) {
				this.EndDialog(1);
			} else {
				if (oSQLQuery.oConnection.Connect(oSQLQuery.cDriver, oDCUserID.TextValue, oDCPassword.TextValue)) {
					this.EndDialog(1);
				} else {
					Error oError = oSQLQuery.oConnection.Error;
					PririZa.Functions.ErrorMsg(__Usual._NIL, PririZa.Functions.rpLangString(4063), oError.Description);
				}
			}
		}
		
		/// <summary> Returns password encrypted (external value)</summary>
		public virtual string Password {
			get {
				return PririZa.Functions.Encrypt(oDCPassword.TextValue,
						   "ENCRYPTION_KEY_PLACEHOLDER");
			}
		}
		
		/// <summary> Returns userid encrypted (external value)</summary>
		public virtual string UserID {
			get {
				return PririZa.Functions.Encrypt(oDCUserID.TextValue,
						   "ENCRYPTION_KEY_PLACEHOLDER");
			}
		}
		#endregion
	}
}
