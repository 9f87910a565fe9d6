/*
 * Two classes support cross-tab reports: a modal dialog that edits a cross-tab section's settings,
 * and a wizard that builds a new cross-tab report. The dialog's InitParams stores the section,
 * copies its data source's settings into the controls and shows the dialog. The expression buttons
 * open an expression builder, write back the accepted expression and, by running it, fill in a
 * default display picture. OkBtn lets the dialog close only after ValidateCrossTab accepts every
 * expression, and read-only properties expose the edited values. The wizard creates a designer
 * holding one cross-tab section and five tab pages, and ProduceReport has each page build its part
 * of the report before the designer is shown.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using static VulcanRTFuncs.Functions;
using static VeltaTro.Functions;
using static PririZa.Functions;
using static System.Math;
using static System.Convert;

using CalvaVex.Classmate;
using Console = System.Console;

using CalvaVex.ReportPro3;

namespace CalvaVex.ReportPro3
{
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class rpCrossTabDlg : rpDialog
	{
		
		protected cGroupBox oDCColumnGroup;
		
		protected cTextControl oDCColDataText;
		
		protected cSingleLineEdit oDCColDataExpEdit;
		
		protected cSpeedButton oCCColDataExpBtn;
		
		protected cTextControl oDCColDisplayText;
		
		protected cSingleLineEdit oDCColDisplayExpEdit;
		
		protected cSpeedButton oCCColDisplayExpBtn;
		
		protected cTextControl oDCColDisplayPictureText;
		
		protected cSingleLineEdit oDCColDisplayPictureEdit;
		
		protected cGroupBox oDCRowGroup;
		
		protected cTextControl oDCRowDataText;
		
		protected cSingleLineEdit oDCRowDataExpEdit;
		
		protected cSpeedButton oCCRowDataExpBtn;
		
		protected cTextControl oDCRowDisplayText;
		
		protected cSingleLineEdit oDCRowDisplayExpEdit;
		
		protected cSpeedButton oCCRowDisplayExpBtn;
		
		protected cTextControl oDCRowDisplayPictureText;
		
		protected cSingleLineEdit oDCRowDisplayPictureEdit;
		
		protected cGroupBox oDCFunctionGroup;
		
		protected cTextControl oDCFunctionText;
		
		protected cComboBox oDCFunctionCombo;
		
		protected cTextControl oDCFunctionDataText;
		
		protected cSingleLineEdit oDCFunctionExpEdit;
		
		protected cSpeedButton oCCFunctionExpBtn;
		
		protected cTextControl oDCFunctionPictureText;
		
		protected cSingleLineEdit oDCFunctionPictureEdit;
		
		protected cCheckBox oDCColumnSummaryBtn;
		
		protected cCheckBox oDCRowSummaryBtn;
		
		protected cPushButton oCCOkBtn;
		
		protected cPushButton oCCCancelBtn;
		
		/// <summary>
		/// The section being edited, set by InitParams; every expression button, OnListBoxSelect
		/// and ValidateCrossTab compile through it, so InitParams must run before any of them.
		/// </summary>
		protected rpCrossTabSection oSection;
		
		protected bool lActive;
		
		/// <summary>(oOwner): the cross-tab section's settings: the column, row and function expressions
		/// with their pictures, and the summaries; InitParams runs it on a section.</summary>
		public rpCrossTabDlg(params __Usual[] args) : base(_ModalArgs(args, "rpCrossTabDlg"))
		{
			// Layout: three 500-wide group boxes stacked at y 10, 120 and 230, each with
			// label/edit rows 25 apart; the control IDs follow the same blocks (100s column, 110s
			// row, 120s function, 130s checkboxes).
			oDCColumnGroup = new cGroupBox(_CtlArgs(this, 100, 10, 10, 500, 100));
			oDCColDataText = new cTextControl(_CtlArgs(this, 101, 20, 30, 100, 20));
			oDCColDataExpEdit = new cSingleLineEdit(_CtlArgs(this, 102, 130, 30, 330, 20));
			oCCColDataExpBtn = new cSpeedButton(_CtlArgs(this, 103, 470, 30, 30, 20));
			oDCColDisplayText = new cTextControl(_CtlArgs(this, 104, 20, 55, 100, 20));
			oDCColDisplayExpEdit = new cSingleLineEdit(_CtlArgs(this, 105, 130, 55, 330, 20));
			oCCColDisplayExpBtn = new cSpeedButton(_CtlArgs(this, 106, 470, 55, 30, 20));
			oDCColDisplayPictureText = new cTextControl(_CtlArgs(this, 107, 20, 80, 100, 20));
			oDCColDisplayPictureEdit = new cSingleLineEdit(_CtlArgs(this, 108, 130, 80, 200, 20));
			oDCRowGroup = new cGroupBox(_CtlArgs(this, 110, 10, 120, 500, 100));
			oDCRowDataText = new cTextControl(_CtlArgs(this, 111, 20, 140, 100, 20));
			oDCRowDataExpEdit = new cSingleLineEdit(_CtlArgs(this, 112, 130, 140, 330, 20));
			oCCRowDataExpBtn = new cSpeedButton(_CtlArgs(this, 113, 470, 140, 30, 20));
			oDCRowDisplayText = new cTextControl(_CtlArgs(this, 114, 20, 165, 100, 20));
			oDCRowDisplayExpEdit = new cSingleLineEdit(_CtlArgs(this, 115, 130, 165, 330, 20));
			oCCRowDisplayExpBtn = new cSpeedButton(_CtlArgs(this, 116, 470, 165, 30, 20));
			oDCRowDisplayPictureText = new cTextControl(_CtlArgs(this, 117, 20, 190, 100, 20));
			oDCRowDisplayPictureEdit = new cSingleLineEdit(_CtlArgs(this, 118, 130, 190, 200, 20));
			oDCFunctionGroup = new cGroupBox(_CtlArgs(this, 120, 10, 230, 500, 100));
			oDCFunctionText = new cTextControl(_CtlArgs(this, 121, 20, 250, 100, 20));
			oDCFunctionCombo = new cComboBox(_CtlArgs(this, 122, 130, 250, 200, 120));
			oDCFunctionDataText = new cTextControl(_CtlArgs(this, 123, 20, 275, 100, 20));
			oDCFunctionExpEdit = new cSingleLineEdit(_CtlArgs(this, 124, 130, 275, 330, 20));
			oCCFunctionExpBtn = new cSpeedButton(_CtlArgs(this, 125, 470, 275, 30, 20));
			oDCFunctionPictureText = new cTextControl(_CtlArgs(this, 126, 20, 300, 100, 20));
			oDCFunctionPictureEdit = new cSingleLineEdit(_CtlArgs(this, 127, 130, 300, 200, 20));
			oDCColumnSummaryBtn = new cCheckBox(_CtlArgs(this, 130, 20, 340, 240, 20));
			oDCRowSummaryBtn = new cCheckBox(_CtlArgs(this, 131, 270, 340, 240, 20));
			// OK and Cancel go at y 370, below the summary checkboxes at 340.
			_OkCancel(ref oCCOkBtn, ref oCCCancelBtn, 370);
		}
		
		/// <summary>
		/// Function value 2 needs no data expression, so the expression edit and its button are
		/// disabled for it; ValidateCrossTab and OnListBoxSelect treat value 2 the same way.
		/// </summary>
		public virtual void EnableControls()
		{
			bool lEnabled=Convert.ToBoolean(oDCFunctionCombo.CurrentItemValue!=((int)(2)));
			oDCFunctionExpEdit.Enabled=lEnabled;
			oCCFunctionExpBtn.Enabled=lEnabled;
		}
		
		
		/// <summary>
		/// On acceptance the display expression is replaced and the picture is recomputed from the
		/// value the new expression yields, overwriting any picture typed by hand. The expression
		/// is compiled with null field and variable lists and zero counts.
		/// </summary>
		public virtual void ColDisplayExpBtn()
		{
			rpExpBuilderDlg oDlg=new rpExpBuilderDlg(new Vulcan.__Usual(this));
			if (oDlg.InitParams(rpLangString(5047),oSection,oDCColDisplayExpEdit.TextValue,true,false,0,true,oSection.Tables,oSection.Fields,GenFunctions(),oSection.Variables,null,true))
			{
				oDCColDisplayExpEdit.TextValue = oDlg.Expression;
				var codeBlock=oSection.ExpBlk(null,0,null,0,oDlg.Expression);
				oDCColDisplayPictureEdit.TextValue = GetDefaultPictureForUsual(ExecuteCodeBlock(codeBlock));
			}
		}
		
		/// <summary>
		/// Convert.ToBoolean turns the checkbox state into a plain bool.
		/// </summary>
		public virtual bool CalcColSummary { get {
			return Convert.ToBoolean(oDCColumnSummaryBtn.Checked);
		} }
		
		
		public virtual string ColumnDisplayExp { get {
			return oDCColDisplayExpEdit.TextValue;
		} }
		
		public virtual string ColumnDisplayPict { get {
			return oDCColDisplayPictureEdit.TextValue;
		} }
		
		
		public virtual bool CalcRowSummary { get {
			return Convert.ToBoolean(oDCRowSummaryBtn.Checked);
		} }
		
		
		/// <summary>
		/// The display expression is seeded from the new data expression only while it is empty, so
		/// once a display expression exists, changing the data expression leaves the display
		/// expression and picture alone.
		/// </summary>
		public virtual void ColDataExpBtn()
		{
			rpExpBuilderDlg oDlg=new rpExpBuilderDlg(new Vulcan.__Usual(this));
			if (oDlg.InitParams(rpLangString(4545),oSection,oDCColDataExpEdit.TextValue,true,false,0,true,oSection.Tables,oSection.Fields,GenFunctions(),oSection.Variables,null,true))
			{
				oDCColDataExpEdit.TextValue = oDlg.Expression;
				if (Empty(oDCColDisplayExpEdit.TextValue))
				{
					oDCColDisplayExpEdit.TextValue = oDlg.Expression;
					// The picture comes from running the compiled expression once and passing its
					// value to GetDefaultPictureForUsual.
					var codeBlock=oSection.ExpBlk(null,0,null,0,oDlg.Expression);
					oDCColDisplayPictureEdit.TextValue = GetDefaultPictureForUsual(ExecuteCodeBlock(codeBlock));
				}
				
			}
			
		}
		
		public virtual string FunctionDisplayPict { get {
			return oDCFunctionPictureEdit.TextValue;
		} }
		
		public virtual string RowDisplayPict { get {
			return oDCRowDisplayPictureEdit.TextValue;
		} }
		
		
		public virtual string ColumnDataExp { get {
			return oDCColDataExpEdit.TextValue;
		} }
		
		
		public virtual string FunctionDataExp { get {
			return oDCFunctionExpEdit.TextValue;
		} }
		
		
		/// <summary>
		/// Works like the other expression buttons, but passes 14 instead of 0 as the sixth
		/// InitParams argument; the function picture is then rebuilt from the expression's result.
		/// </summary>
		public virtual void FunctionExpBtn()
		{
			rpExpBuilderDlg oDlg=new rpExpBuilderDlg(new Vulcan.__Usual(this));
			if (oDlg.InitParams(rpLangString(4553),oSection,oDCFunctionExpEdit.TextValue,true,false,14,true,oSection.Tables,oSection.Fields,GenFunctions(),oSection.Variables,null,true))
			{
				oDCFunctionExpEdit.TextValue = oDlg.Expression;
				var codeBlock=oSection.ExpBlk(null,0,null,0,oDlg.Expression);
				var result=ExecuteCodeBlock(codeBlock);
				oDCFunctionPictureEdit.TextValue = GetDefaultPictureForUsual(result);
			}
			
			
			
		}
		
		/// <summary>
		/// One of the values 1 to 5 that InitParams loads into the combo.
		/// </summary>
		public virtual int FunctionType { get {
			return (int)oDCFunctionCombo.CurrentItemValue;
		} }
		
		/// <summary>
		/// Returns true only when Result is 1, which OkBtn sets through EndDialog(1) after
		/// validation passes.
		/// </summary>
		public virtual bool InitParams(rpCrossTabSection oSection)
		{
			cHelpTopic="Cross-Tab Properties Dialog";
			this.oSection=oSection;
			Caption=rpLangString(4543);
			oDCColumnGroup.Caption=rpLangString(4547);
			oDCColDataText.Caption=rpLangString(5039);
			oDCColDisplayText.Caption=rpLangString(5040);
			oDCColDisplayPictureText.Caption=rpLangString(5041);
			oDCRowGroup.Caption=rpLangString(4551);
			oDCRowDataText.Caption=rpLangString(5039);
			oDCRowDisplayText.Caption=rpLangString(5040);
			oDCRowDisplayPictureText.Caption=rpLangString(5041);
			oDCFunctionGroup.Caption=rpLangString(4556);
			oDCFunctionText.Caption=rpLangString(4555);
			oDCFunctionDataText.Caption=rpLangString(5039);
			oDCFunctionPictureText.Caption=rpLangString(5041);
			oDCColumnSummaryBtn.Caption=rpLangString(5049);
			oDCRowSummaryBtn.Caption=rpLangString(5050);
			oCCOkBtn.Caption=rpLangString(4005);
			oCCCancelBtn.Caption=rpLangString(4002);
			// Each entry pairs a caption with a value from 1 to 5; the list has to be filled
			// before the stored function value is selected below.
			oDCFunctionCombo.FillUsing(new Vulcan.__Array(new Vulcan.__Usual[]{new Vulcan.__Array(new Vulcan.__Usual[]{rpLangString(4009),1}),new Vulcan.__Array(new Vulcan.__Usual[]{rpLangString(4010),2}),new Vulcan.__Array(new Vulcan.__Usual[]{rpLangString(4011),3}),new Vulcan.__Array(new Vulcan.__Usual[]{rpLangString(4012),4}),new Vulcan.__Array(new Vulcan.__Usual[]{rpLangString(4013),5})}));
			// The section's data source is treated as a cross-tab data source; its fields supply
			// every initial control value.
			var oSource=(rpDataSourceCT)(object)(oSection.oDataSource);
			oDCColDataExpEdit.TextValue = oSource.cColDataExp;
			oDCColDisplayExpEdit.TextValue = oSource.cColDisplayExp;
			oDCColDisplayPictureEdit.TextValue = oSource.cColDisplayPicture;
			oDCRowDataExpEdit.TextValue = oSource.cRowDataExp;
			oDCRowDisplayExpEdit.TextValue = oSource.cRowDisplayExp;
			oDCRowDisplayPictureEdit.TextValue = oSource.cRowDisplayPicture;
			oDCFunctionCombo.CurrentItemValue = (int)(oSource.nFunction);
			oDCFunctionExpEdit.TextValue = oSource.cFunctionDataExp;
			oDCFunctionPictureEdit.TextValue = oSource.cFunctionDisplayPicture;
			oDCColumnSummaryBtn.Checked=Convert.ToBoolean(oSource.lCalcColSummary);
			oDCRowSummaryBtn.Checked=Convert.ToBoolean(oSource.lCalcRowSummary);
			// EnableControls runs after the values load, so the function expression controls start
			// disabled if the stored function is 2.
			lActive=true;
			EnableControls();
			Show(1);
			return Result==1;
		}
		
		/// <summary>
		/// When validation fails the dialog stays open; ValidateCrossTab has already shown the
		/// message and focused the bad edit.
		/// </summary>
		public override void OkBtn()
		{
			if (ValidateCrossTab())
			{
				EndDialog(1);
			}
		}
		
		public virtual string RowDataExp { get {
			return oDCRowDataExpEdit.TextValue;
		} }
		
		/// <summary>
		/// The function combo is the dialog's only list control. For value 2 the picture is built
		/// from the number 0; for any other value the current function expression is compiled and
		/// run, and the picture is based on its result.
		/// </summary>
		public override int OnListBoxSelect(cControlEvent oEvent)
		{
			if (oDCFunctionCombo.CurrentItemValue==(2))
			{
				oDCFunctionPictureEdit.TextValue = GetDefaultPictureForUsual(0);
			}
			else
			{
				var codeBlock=oSection.ExpBlk(null,0,null,0,oDCFunctionExpEdit.TextValue);
				var result=ExecuteCodeBlock(codeBlock);
				oDCFunctionPictureEdit.TextValue = GetDefaultPictureForUsual(result);
			}
			EnableControls();
			return base.OnListBoxSelect(oEvent);
		}
		
		/// <summary>
		/// Mirrors ColDataExpBtn for the row fields: the row display expression and picture are
		/// seeded only while the display expression is empty. Always returns NIL.
		/// </summary>
		public virtual __Usual RowDataExpBtn()
		{
			rpExpBuilderDlg oDlg=new rpExpBuilderDlg(new Vulcan.__Usual(this));
			if (oDlg.InitParams(rpLangString(4549),oSection,oDCRowDataExpEdit.TextValue,true,false,0,true,oSection.Tables,oSection.Fields,GenFunctions(),oSection.Variables,null,true))
			{
				oDCRowDataExpEdit.TextValue = oDlg.Expression;
				if (Empty(oDCRowDisplayExpEdit.TextValue))
				{
					oDCRowDisplayExpEdit.TextValue = oDlg.Expression;
					var codeBlock=oSection.ExpBlk(null,0,null,0,oDlg.Expression);
					oDCRowDisplayPictureEdit.TextValue = GetDefaultPictureForUsual(ExecuteCodeBlock(codeBlock));
				}
			}
			return __Usual._NIL;
		}
		
		public virtual string RowDisplayExp { get {
			return oDCRowDisplayExpEdit.TextValue;
		} }
		
		/// <summary>
		/// Mirrors ColDisplayExpBtn for the row display expression and picture; always returns NIL.
		/// </summary>
		public virtual __Usual RowDisplayExpBtn()
		{
			rpExpBuilderDlg oDlg=new rpExpBuilderDlg(new Vulcan.__Usual(this));
			if (oDlg.InitParams(rpLangString(5046),oSection,oDCRowDisplayExpEdit.TextValue,true,false,0,true,oSection.Tables,oSection.Fields,GenFunctions(),oSection.Variables,null,true))
			{
				oDCRowDisplayExpEdit.TextValue = oDlg.Expression;
				var codeBlock=oSection.ExpBlk(null,0,null,0,oDlg.Expression);
				oDCRowDisplayPictureEdit.TextValue = GetDefaultPictureForUsual(ExecuteCodeBlock(codeBlock));
			}
			return __Usual._NIL;
		}
		
		/// <summary>
		/// Checks run in a fixed order: column data, column display, row data, row display, then
		/// the function expression. The first failure shows its message, focuses that edit and
		/// returns false, so later checks are skipped. Unlike the button handlers, compilation here
		/// gets the section's full field and variable lists with their lengths.
		/// </summary>
		public virtual bool ValidateCrossTab()
		{
			var codeBlock=default(__Usual);
			int nFunc;
			string cFuncType;
			__Array aFields=oSection.Fields;
			uint nFields=ALen(aFields);
			__Array aVars=oSection.Variables;
			uint nVars=ALen(aVars);
			var cExp="";
			cExp=oDCColDataExpEdit.TextValue;
			// An expression fails when it is empty or when ExpBlk returns NIL for it.
			if (Empty(cExp) || IsNil(oSection.ExpBlk(aFields,nFields,aVars,nVars,cExp)))
			{
				ErrorMsg(this,rpLangString(4543),rpLangString(4546));
				oDCColDataExpEdit.SetFocus();
				return false;
			}
			cExp=oDCColDisplayExpEdit.TextValue;
			if (Empty(cExp) || IsNil(oSection.ExpBlk(aFields,nFields,aVars,nVars,cExp)))
			{
				ErrorMsg(this,rpLangString(4543),rpLangString(5043));
				oDCColDisplayExpEdit.SetFocus();
				return false;
			}
			cExp=oDCRowDataExpEdit.TextValue;
			if (Empty(cExp) || IsNil(oSection.ExpBlk(aFields,nFields,aVars,nVars,cExp)))
			{
				ErrorMsg(this,rpLangString(4543),rpLangString(4550));
				oDCRowDataExpEdit.SetFocus();
				return false;
			}
			cExp=oDCRowDisplayExpEdit.TextValue;
			if (Empty(cExp) || IsNil(oSection.ExpBlk(aFields,nFields,aVars,nVars,cExp)))
			{
				ErrorMsg(this,rpLangString(4543),rpLangString(5042));
				oDCRowDisplayExpEdit.SetFocus();
				return false;
			}
			nFunc = (int)oDCFunctionCombo.CurrentItemValue;
			// Function 2 skips the expression check entirely, matching its disabled edit.
			if (nFunc != 2)
			{
				cExp=oDCFunctionExpEdit.TextValue;
				// The assignment inside the condition keeps the compiled block so it can be run
				// below.
				if (Empty(cExp) || IsNil(codeBlock=oSection.ExpBlk(aFields,nFields,aVars,nVars,cExp)))
				{
					ErrorMsg(this,rpLangString(4543),rpLangString(4554));
					oDCFunctionExpEdit.SetFocus();
					return false;
				}
				// The expression is run once and its result type decides acceptance.
				cFuncType=ValType(ExecuteCodeBlock(codeBlock));
				// Functions 1 and 5 need a numeric result ("N"); any other type is rejected with
				// message 5048.
				if (nFunc == 1 || nFunc == 5)
				{
					if (cFuncType != "N")
					{
						ErrorMsg(this,rpLangString(4543),rpLangString(5048));
						oDCFunctionExpEdit.SetFocus();
						return false;
					}
				}
				else
				{
					// Functions 3 and 4 accept "C", "D" or "N": for "D", At2 finds it in "C,D,N"
					// and returns a nonzero position; for "L" it returns 0 and the check fails.
					if (At2(cFuncType,"C,D,N") == 0)
					{
						ErrorMsg(this,rpLangString(4543),rpLangString(5045));
						oDCFunctionExpEdit.SetFocus();
						return false;
					}
				}
			}
			return true;
		}
		
	}
	
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class rpCrossTabWizard : rpBaseWizard
	{
		/// <summary>(oShell): the cross-tab report wizard; InitParams runs it.</summary>
		public rpCrossTabWizard(params __Usual[] args) : base(args)
		{
		}

		/// <summary>
		/// Builds a fresh designer under the wizard's parent, gives its report the data dictionary,
		/// appends one cross-tab section and selects section 1. It then adds the five pages (title,
		/// data source, cross-tab, filtering, page setup) and returns true only when Result is 1.
		/// </summary>
		public virtual bool InitParams(string cDataDict)
		{
			cHelpTopic="Cross-Tab Report Wizard";
			Caption=rpLangString(4810);
			oDesigner = new rpDesigner(new Vulcan.__Usual(oParent));
			var oReport=oDesigner.oRpReport;
			oReport.cDataDict = cDataDict;
			var aSections=oDesigner.Sections;
			// The new section's constructor receives the designer's report, 7 and NIL, and the
			// section is appended to the designer's section list.
			var oSection=new rpCrossTabSection(new Vulcan.__Usual(oDesigner.oRpReport),7,Vulcan.__Usual._NIL);
			AAdd(aSections,oSection);
			oDesigner.nSection = 1;
			oDCTabControl.AddTab(rpLangString(4828),new rpwTitleTab(new Vulcan.__Usual(this),new Vulcan.__Usual(new rpTitle3BMP())),0);
			oDCTabControl.AddTab(rpLangString(4829),new rpwDataSourceTab(new Vulcan.__Usual(this)),0);
			oDCTabControl.AddTab(rpLangString(4836),new rpwCrossTab(new Vulcan.__Usual(this)),0);
			oDCTabControl.AddTab(rpLangString(4833),new rpwFilteringTab(new Vulcan.__Usual(this)),0);
			oDCTabControl.AddTab(rpLangString(4994),new rpwPageTab(new Vulcan.__Usual(this)),0);
			EnableControls();
			Show(5);
			return Result==1;
		}
		
		/// <summary>
		/// Each tab page builds its part of the report from the same section, field list and
		/// variable list, in page index order 4, 0, 1, 3, 2 rather than display order. The
		/// cross-tab objects are created only after every page has built.
		/// </summary>
		public override void ProduceReport()
		{
			var oReport=oDesigner.oRpReport;
			var oSection=(rpCrossTabSection)(object)(oDesigner.Section);
			__Array aFields=oSection.Fields;
			__Array aVariables;
			uint nFields=ALen(aFields);
			uint nVariables=ALen((aVariables=oSection.Variables));
			var oTabPage=(rpwBaseTab)(object)(oDCTabControl.GetPageFromIndex(4));
			oTabPage.BuildReport(oDesigner,oReport,oSection,aFields,nFields,aVariables,nVariables);
			oTabPage=(rpwBaseTab)(object)(oDCTabControl.GetPageFromIndex(0));
			oTabPage.BuildReport(oDesigner,oReport,oSection,aFields,nFields,aVariables,nVariables);
			oTabPage=(rpwBaseTab)(object)(oDCTabControl.GetPageFromIndex(1));
			oTabPage.BuildReport(oDesigner,oReport,oSection,aFields,nFields,aVariables,nVariables);
			oTabPage=(rpwBaseTab)(object)(oDCTabControl.GetPageFromIndex(3));
			oTabPage.BuildReport(oDesigner,oReport,oSection,aFields,nFields,aVariables,nVariables);
			oTabPage=(rpwBaseTab)(object)(oDCTabControl.GetPageFromIndex(2));
			oTabPage.BuildReport(oDesigner,oReport,oSection,aFields,nFields,aVariables,nVariables);
			oSection.CreateCTObjects();
			oSection.SelectTool(99);
			var sections=oDesigner.Sections;
			// The section was appended in InitParams, so AScan finds its position, which becomes
			// the designer's section number.
			oDesigner.SectionNo = (int)AScan(sections,oSection);
			oDesigner.ReportUpdated();
			oDesigner.MenuInitialize();
			oDesigner.Show(1);
			oDesigner.ForcePaint();
			// Expressions are validated after the designer is shown and painted.
			oReport.ValidateExpressions();
			// The parent is cast to an MDI shell so the new designer becomes its active child.
			var oMdi=(cMDIShell)(object)(oParent);
			oMdi.SetActiveMDIChild(oDesigner);
		}
		
	}

}
