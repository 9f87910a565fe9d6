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
		
		protected rpCrossTabSection oSection;
		
		protected bool lActive;
		
		public virtual void EnableControls()
		{
			bool lEnabled=Convert.ToBoolean(oDCFunctionCombo.CurrentItemValue!=((int)(2)));
			oDCFunctionExpEdit.Enabled=lEnabled;
			oCCFunctionExpBtn.Enabled=lEnabled;
		}
		
		
		public virtual void ColDisplayExpBtn()
		{
			rpExpBuilderDlg oDlg=new rpExpBuilderDlg(new Vulcan.__Usual(this));
			if (oDlg.InitParams(rpLangString(5047),oSection,oDCColDisplayExpEdit.TextValue,true,false,(uint)(0),true,oSection.Tables,oSection.Fields,GenFunctions(),oSection.Variables,null,true))
			{
				oDCColDisplayExpEdit.TextValue = oDlg.Expression;
				var codeBlock=oSection.ExpBlk(null,0,null,0,oDlg.Expression);
				oDCColDisplayPictureEdit.TextValue = GetDefaultPictureForUsual(ExecuteCodeBlock(codeBlock));
			}
		}
		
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
		
		
		public virtual void ColDataExpBtn()
		{
			rpExpBuilderDlg oDlg=new rpExpBuilderDlg(new Vulcan.__Usual(this));
			if (oDlg.InitParams(rpLangString(4545),oSection,oDCColDataExpEdit.TextValue,true,false,(uint)(0),true,oSection.Tables,oSection.Fields,GenFunctions(),oSection.Variables,null,true))
			{
				oDCColDataExpEdit.TextValue = oDlg.Expression;
				if (Empty(oDCColDisplayExpEdit.TextValue))
				{
					oDCColDisplayExpEdit.TextValue = oDlg.Expression;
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
		
		public virtual int FunctionType { get {
			return (int)oDCFunctionCombo.CurrentItemValue;
		} }
		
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
			oDCFunctionCombo.FillUsing(new Vulcan.__Array(new Vulcan.__Usual[]{new Vulcan.__Array(new Vulcan.__Usual[]{rpLangString(4009),1}),new Vulcan.__Array(new Vulcan.__Usual[]{rpLangString(4010),2}),new Vulcan.__Array(new Vulcan.__Usual[]{rpLangString(4011),3}),new Vulcan.__Array(new Vulcan.__Usual[]{rpLangString(4012),4}),new Vulcan.__Array(new Vulcan.__Usual[]{rpLangString(4013),5})}));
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
			lActive=true;
			EnableControls();
			Show(1);
			return Result==1;
		}
		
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
		
		public virtual __Usual RowDataExpBtn()
		{
			rpExpBuilderDlg oDlg=new rpExpBuilderDlg(new Vulcan.__Usual(this));
			if (oDlg.InitParams(rpLangString(4549),oSection,oDCRowDataExpEdit.TextValue,true,false,(uint)(0),true,oSection.Tables,oSection.Fields,GenFunctions(),oSection.Variables,null,true))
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
		
		public virtual __Usual RowDisplayExpBtn()
		{
			rpExpBuilderDlg oDlg=new rpExpBuilderDlg(new Vulcan.__Usual(this));
			if (oDlg.InitParams(rpLangString(5046),oSection,oDCRowDisplayExpEdit.TextValue,true,false,(uint)(0),true,oSection.Tables,oSection.Fields,GenFunctions(),oSection.Variables,null,true))
			{
				oDCRowDisplayExpEdit.TextValue = oDlg.Expression;
				var codeBlock=oSection.ExpBlk(null,0,null,0,oDlg.Expression);
				oDCRowDisplayPictureEdit.TextValue = GetDefaultPictureForUsual(ExecuteCodeBlock(codeBlock));
			}
			return __Usual._NIL;
		}
		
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
			if (nFunc != 2)
			{
				cExp=oDCFunctionExpEdit.TextValue;
				if (Empty(cExp) || IsNil(codeBlock=oSection.ExpBlk(aFields,nFields,aVars,nVars,cExp)))
				{
					ErrorMsg(this,rpLangString(4543),rpLangString(4554));
					oDCFunctionExpEdit.SetFocus();
					return false;
				}
				cFuncType=ValType(ExecuteCodeBlock(codeBlock));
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
		public virtual bool InitParams(string cDataDict)
		{
			cHelpTopic="Cross-Tab Report Wizard";
			Caption=rpLangString(4810);
			oDesigner = new rpDesigner(new Vulcan.__Usual(oParent));
			var oReport=oDesigner.oRpReport;
			oReport.cDataDict = cDataDict;
			var aSections=oDesigner.Sections;
			var oSection=new rpCrossTabSection(new Vulcan.__Usual(oDesigner.oRpReport),7,(Vulcan.__Usual)(object)null);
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
			oDesigner.SectionNo = (int)AScan(sections,oSection);
			oDesigner.ReportUpdated();
			oDesigner.MenuInitialize();
			oDesigner.Show(1);
			oDesigner.ForcePaint();
			oReport.ValidateExpressions();
			var oMdi=(cMDIShell)(object)(oParent);
			oMdi.SetActiveMDIChild(oDesigner);
		}
		
	}

}
