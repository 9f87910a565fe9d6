/*
 * Two dialog classes live here: a graph wizard tab that edits the left Y axis of a sample graph,
 * and a label report wizard. In the tab, TabSelected copies the axis settings into the controls
 * with lStable cleared, then sets it again. Edit, click and list handlers then write user changes
 * straight back to oAxisYLeft and call RepaintSample, and OnPaint redraws the graph. In the label
 * wizard, InitParams builds a designer with one section and six tabs, then shows the wizard.
 * ProduceReport later asks each tab to build its part of the report in a fixed order and activates
 * the designer.
 */
using System.Runtime.InteropServices;
using Vulcan;
using static VulcanRTFuncs.Functions;
using static PririZa.Functions;
using static WelnoRix.Functions;
using CalvaVex.Classmate;

namespace CalvaVex.ReportPro3 {
	/// <summary>
	/// Tab page whose controls mirror the properties of the sample graph's left Y axis. Every
	/// change goes to that axis object directly, not to a copy.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)] 
	public class GraphWizardYAxisTab : rpGWBaseTab
	{
		protected cCheckBox oDCAutoScaleBtn;
		protected cGroupBox oDCSep1;
		protected cTextControl oDCMinText;
		protected cSingleLineEdit oDCMinValueEdit;
		protected cTextControl oDCMaxText;
		protected cSingleLineEdit oDCMaxValueEdit;
		protected cTextControl oDCBaseText;
		protected cSingleLineEdit oDCBaseEdit;
		protected cTextControl oDCFormatText;
		protected cComboBox oDCFormatComboBox;
		protected cPushButton oCCLabelFontBtn;
		protected cGroupBox oDCSep2;
		protected cTextControl oDCMajorStepText;
		protected cSingleLineEdit oDCMajorStepEdit;
		protected cTextControl oDCMinorStepText;
		protected cSingleLineEdit oDCMinorStepEdit;
		protected cPushButton oCCMajorColorBtn;
		protected cPushButton oCCMinorColorBtn;
		protected cGroupBox oDCSep3;
		protected cTextControl oDCTitleText;
		protected cSingleLineEdit oDCTitleEdit;
		protected cPushButton oCCTitleFontBtn;
		protected cTextControl oDCHeaderText;
		protected cSingleLineEdit oDCHeaderEdit;
		protected cPushButton oCCHeaderFontBtn;
		protected cCheckBox oDCAutoStepBtn;

		/// <summary>
		/// Creates the 25 controls with ids 100 to 124, all at x 220 and stacked downward. PostInit
		/// runs last because it sets captions and fills the combo box, so every control must
		/// already exist.
		/// </summary>
		public GraphWizardYAxisTab(params __Usual[] args) : base(args)
		{
			oDCAutoScaleBtn = new CalvaVex.Classmate.cCheckBox(rpDialog._CtlArgs(this, 100, 220, 10, 200, 18));
			oDCSep1 = new CalvaVex.Classmate.cGroupBox(rpDialog._CtlArgs(this, 101, 220, 32, 300, 14));
			oDCMinText = new CalvaVex.Classmate.cTextControl(rpDialog._CtlArgs(this, 102, 220, 50, 100, 16));
			oDCMinValueEdit = new CalvaVex.Classmate.cSingleLineEdit(rpDialog._CtlArgs(this, 103, 220, 70, 120, 18));
			oDCMaxText = new CalvaVex.Classmate.cTextControl(rpDialog._CtlArgs(this, 104, 220, 92, 100, 16));
			oDCMaxValueEdit = new CalvaVex.Classmate.cSingleLineEdit(rpDialog._CtlArgs(this, 105, 220, 112, 120, 18));
			oDCBaseText = new CalvaVex.Classmate.cTextControl(rpDialog._CtlArgs(this, 106, 220, 134, 100, 16));
			oDCBaseEdit = new CalvaVex.Classmate.cSingleLineEdit(rpDialog._CtlArgs(this, 107, 220, 154, 120, 18));
			oDCFormatText = new CalvaVex.Classmate.cTextControl(rpDialog._CtlArgs(this, 108, 220, 176, 100, 16));
			oDCFormatComboBox = new CalvaVex.Classmate.cComboBox(rpDialog._CtlArgs(this, 109, 220, 196, 160, 18));
			oCCLabelFontBtn = new CalvaVex.Classmate.cPushButton(rpDialog._CtlArgs(this, 110, 220, 218, 80, 18));
			oDCSep2 = new CalvaVex.Classmate.cGroupBox(rpDialog._CtlArgs(this, 111, 220, 240, 300, 14));
			oDCAutoStepBtn = new CalvaVex.Classmate.cCheckBox(rpDialog._CtlArgs(this, 112, 220, 258, 200, 18));
			oDCMajorStepText = new CalvaVex.Classmate.cTextControl(rpDialog._CtlArgs(this, 113, 220, 280, 100, 16));
			oDCMajorStepEdit = new CalvaVex.Classmate.cSingleLineEdit(rpDialog._CtlArgs(this, 114, 220, 300, 120, 18));
			oCCMajorColorBtn = new CalvaVex.Classmate.cPushButton(rpDialog._CtlArgs(this, 115, 220, 322, 80, 18));
			oDCMinorStepText = new CalvaVex.Classmate.cTextControl(rpDialog._CtlArgs(this, 116, 220, 344, 100, 16));
			oDCMinorStepEdit = new CalvaVex.Classmate.cSingleLineEdit(rpDialog._CtlArgs(this, 117, 220, 364, 120, 18));
			oCCMinorColorBtn = new CalvaVex.Classmate.cPushButton(rpDialog._CtlArgs(this, 118, 220, 386, 80, 18));
			oDCTitleText = new CalvaVex.Classmate.cTextControl(rpDialog._CtlArgs(this, 119, 220, 408, 100, 16));
			oDCTitleEdit = new CalvaVex.Classmate.cSingleLineEdit(rpDialog._CtlArgs(this, 120, 220, 428, 250, 18));
			oCCTitleFontBtn = new CalvaVex.Classmate.cPushButton(rpDialog._CtlArgs(this, 121, 220, 450, 80, 18));
			oDCHeaderText = new CalvaVex.Classmate.cTextControl(rpDialog._CtlArgs(this, 122, 220, 472, 100, 16));
			oDCHeaderEdit = new CalvaVex.Classmate.cSingleLineEdit(rpDialog._CtlArgs(this, 123, 220, 492, 250, 18));
			oCCHeaderFontBtn = new CalvaVex.Classmate.cPushButton(rpDialog._CtlArgs(this, 124, 220, 514, 80, 18));
			PostInit(oParent, __Usual._NIL);
		}

		/// <summary>
		/// Seeds the color dialog with the current major step color. The axis changes and the
		/// sample repaints only when Show(1) returns true, so a cancelled dialog leaves the color
		/// as it was.
		/// </summary>
		public virtual void MajorColorBtn()
		{
			rpGraph oGraph = this.SampleGraph;
			rpGraphAxisY oYAxis = oGraph.oAxisYLeft;
			cColorDialog oColDlg = new cColorDialog(this);
			oColDlg.Color = oYAxis.StepMajorColor;
			if(oColDlg.Show(1))
			{
				oYAxis.StepMajorColor = oColDlg.Color;
				RepaintSample();
			}
		}

		/// <summary>
		/// The axis's header font object is passed to GWSetFont. A repaint happens only when that
		/// call reports true.
		/// </summary>
		public virtual void HeaderFontBtn()
		{
			rpGraph oGraph = this.SampleGraph;
			rpGraphAxisY oYAxis = oGraph.oAxisYLeft;
			if(GWSetFont(this, oYAxis.oHeaderFont))
			{
				RepaintSample();
			}
		}

		public virtual void LabelFontBtn()
		{
			rpGraph oGraph = this.SampleGraph;
			rpGraphAxisY oYAxis = oGraph.oAxisYLeft;
			if(GWSetFont(this, oYAxis.oLabelFont))
			{
				RepaintSample();
			}
		}

		/// <summary>
		/// Works the same way as MajorColorBtn, but for the minor step color.
		/// </summary>
		public virtual void MinorColorBtn()
		{
			rpGraph oGraph = this.SampleGraph;
			rpGraphAxisY oYAxis = oGraph.oAxisYLeft;
			cColorDialog oColDlg = new cColorDialog(this);
			oColDlg.Color = oYAxis.StepMinorColor;
			if(oColDlg.Show(1))
			{
				oYAxis.StepMinorColor = oColDlg.Color;
				RepaintSample();
			}
		}

		/// <summary>
		/// Ignored while lStable is false, so loading values in TabSelected cannot feed back into
		/// the axis. Auto scale on disables the min, max and base edits. Turning it off reapplies
		/// the edit texts to Min and Max, but not Base.
		/// </summary>
		public override int OnControlClick(cControlClickEvent oEvent)
		{
			if(lStable)
			{
				cControl oControl = oEvent.Control;
				rpGraph oGraph = this.SampleGraph;
				rpGraphAxisY oYAxis = oGraph.oAxisYLeft;
				if(oControl == oDCAutoScaleBtn)
				{
					oYAxis.AutoSize = oDCAutoScaleBtn.Checked;
					if(oDCAutoScaleBtn.Checked)
					{
						oDCMinValueEdit.Enabled = false;
						oDCMaxValueEdit.Enabled = false;
						oDCBaseEdit.Enabled = false;
					}
					else
					{
						// Val parses the edit text, so "12.5" becomes 12.5.
						oYAxis.Min = (double)Val(oDCMinValueEdit.TextValue);
						oYAxis.Max = (double)Val(oDCMaxValueEdit.TextValue);
						oDCMinValueEdit.Enabled = true;
						oDCMaxValueEdit.Enabled = true;
						oDCBaseEdit.Enabled = true;
					}
					RepaintSample();
				}
				else
				if(oControl == oDCAutoStepBtn)
				{
					// Same pattern for the step settings: checked disables both step edits, and
					// unchecked pushes their parsed values into StepMinor and StepMajor.
					oYAxis.AutoStep = oDCAutoStepBtn.Checked;
					if(oDCAutoStepBtn.Checked)
					{
						oDCMinorStepEdit.Enabled = false;
						oDCMajorStepEdit.Enabled = false;
					}
					else
					{
						oYAxis.StepMinor = (double)Val(oDCMinorStepEdit.TextValue);
						oYAxis.StepMajor = (double)Val(oDCMajorStepEdit.TextValue);
						oDCMinorStepEdit.Enabled = true;
						oDCMajorStepEdit.Enabled = true;
					}
					RepaintSample();
				}
			}
			// The base handler runs every time, including while lStable is false and for controls
			// not handled above.
			return (base.OnControlClick(oEvent));
		}

		/// <summary>
		/// Paints the sample graph into the window's paint DC between BeginPaint and EndPaint,
		/// passing 10, 10, 210, 210 to Display. It returns 0.
		/// </summary>
		public override unsafe int OnPaint(cEvent oEvent)
		{
			var oGraph = SampleGraph;
			cHDC oPaintDC = new cHDC();
			oPaintDC.BeginPaint(this);
			oGraph.Display(oPaintDC.hDC, false, 10, 10, 210, 210);
			oPaintDC.EndPaint(this);
			return (0);
		}

		/// <summary>
		/// Routes each text change to one axis property by comparing the event's control with the
		/// fields. Like the click handler, it does nothing but the base call while lStable is
		/// false.
		/// </summary>
		public override int OnEditChange(cControlEvent oEvent)
		{
			if(lStable)
			{
				cControl oControl = (cControl)oEvent.Control;
				rpGraph oGraph = this.SampleGraph;
				rpGraphAxisY oYAxis = oGraph.oAxisYLeft;
				double dMinVal, dMaxVal;
				if(oControl == oDCMinValueEdit ||
				   oControl == oDCMaxValueEdit)
				{
					dMinVal = (double)Val(oDCMinValueEdit.TextValue);
					dMaxVal = (double)Val(oDCMaxValueEdit.TextValue);
					// Both edits are re-read whichever one changed, and the pair is applied only
					// when min is strictly below max. For example, 0 and 100 are accepted, while 5
					// and 5 or 10 and 2 leave the axis at its previous range.
					if(dMinVal < dMaxVal)
					{
						oYAxis.Min = dMinVal;
						oYAxis.Max = dMaxVal;
						RepaintSample();
					}
				}
				else
				if(oControl == oDCBaseEdit)
				{
					oYAxis.Base = (double)Val(oDCBaseEdit.TextValue);
					RepaintSample();
				}
				else
				if(oControl == oDCFormatComboBox)
				{
					oYAxis.cPicture = oDCFormatComboBox.CurrentItem;
					RepaintSample();
				}
				else
				if(oControl == oDCMajorStepEdit ||
				   oControl == oDCMinorStepEdit)
				{
					// The variable names are reused here: dMinVal holds the major step and dMaxVal
					// the minor step. Both must be positive and major must exceed minor. For
					// example, 10 and 2 are accepted, but 2 and 10, or 0 and anything, are
					// ignored.
					dMinVal = (double)Val(oDCMajorStepEdit.TextValue);
					dMaxVal = (double)Val(oDCMinorStepEdit.TextValue);
					if(dMinVal > (double)0.0 && dMaxVal > 0 && dMinVal > dMaxVal)
					{
						oYAxis.StepMajor = dMinVal;
						oYAxis.StepMinor = dMaxVal;
						RepaintSample();
					}
				}
				else
				if(oControl == oDCTitleEdit)
				{
					// The title is stored even when empty. Its font button is enabled only when
					// there is text to style.
					oYAxis.Title = oDCTitleEdit.TextValue;
					if(Empty(oDCTitleEdit.TextValue))
						oCCTitleFontBtn.Enabled = false;
					else
						oCCTitleFontBtn.Enabled = true;
					RepaintSample();
				}
				else
				if(oControl == oDCHeaderEdit)
				{
					// Same rule for the header text and its font button.
					oYAxis.Header = oDCHeaderEdit.TextValue;
					if(Empty(oDCHeaderEdit.TextValue))
						oCCHeaderFontBtn.Enabled = false;
					else
						oCCHeaderFontBtn.Enabled = true;
					RepaintSample();
				}
			}
			return (base.OnEditChange(oEvent));
		}

		/// <summary>
		/// A list selection in the format combo box sets the picture string the same way an edit
		/// change does in OnEditChange.
		/// </summary>
		public override int OnListBoxSelect(cControlEvent oEvent)
		{
			if(lStable)
			{
				cControl oControl = (cControl)oEvent.Control;
				rpGraph oGraph = this.SampleGraph;
				rpGraphAxisY oYAxis = oGraph.oAxisYLeft;
				if(oControl == oDCFormatComboBox)
				{
					oYAxis.cPicture = oDCFormatComboBox.CurrentItem;
					RepaintSample();
				}
			}
			return (base.OnListBoxSelect(oEvent));
		}

		/// <summary>
		/// Sets the help topic and takes every caption from language string ids. It then fills the
		/// format combo with fixed picture strings and returns the tab itself.
		/// </summary>
		public override cWindow PostInit(cWindow oParent, __Usual uExtra)
		{
			cHelpTopic = "Graph Wizard - Y-Axis Tab";
			this.Caption = rpLangString(4977);

			oDCAutoScaleBtn.Caption = rpLangString(4963);
			oDCSep1.Caption = rpLangString(4962);
			oDCMinText.Caption = rpLangString(4964);
			oDCMaxText.Caption = rpLangString(4965);
			oDCBaseText.Caption = rpLangString(4966);
			oDCFormatText.Caption = rpLangString(4967);
			oDCSep2.Caption = rpLangString(4968);
			oDCMajorStepText.Caption = rpLangString(4970);
			oDCMinorStepText.Caption = rpLangString(4971);
			oDCTitleText.Caption = rpLangString(4948);
			oDCHeaderText.Caption = rpLangString(4961);
			oDCAutoStepBtn.Caption = rpLangString(4969);

			// These entries become the choices that OnEditChange and OnListBoxSelect copy into
			// cPicture.
			oDCFormatComboBox.FillUsing(new __Array(new __Usual[]
			{
				"9",
				"99",
				"999",
				"999,999",
				"999,999,999",
				"999,999,999.99",
				"$ 999,999,999.99"
			}));

			return (this);
		}

		/// <summary>
		/// Loads the axis into the controls. lStable is false for the whole load, so any events
		/// raised by setting Checked or TextValue are skipped by the handlers. Otherwise a
		/// half-loaded min/max pair could be written back.
		/// </summary>
		public override void TabSelected()
		{
			lStable = false;
			rpGraph oGraph = this.SampleGraph;
			rpGraphAxisY oYAxis = oGraph.oAxisYLeft;
			oDCAutoScaleBtn.Checked = oYAxis.AutoSize;
			// Str formats to width 15 with 3 decimals and AllTrim strips the padding, so 12.5
			// shows as "12.500".
			oDCMinValueEdit.TextValue = AllTrim(Str(oYAxis.Min, 15, 3));
			oDCMaxValueEdit.TextValue = AllTrim(Str(oYAxis.Max, 15, 3));
			oDCBaseEdit.TextValue = AllTrim(Str(oYAxis.Base, 15, 3));
			oDCFormatComboBox.CurrentItem = oYAxis.cPicture;
			oDCAutoStepBtn.Checked = oYAxis.AutoStep;
			oDCMinorStepEdit.TextValue = AllTrim(Str(oYAxis.StepMinor, 15, 3));
			oDCMajorStepEdit.TextValue = AllTrim(Str(oYAxis.StepMajor, 15, 3));
			oDCTitleEdit.TextValue = oYAxis.Title;
			oDCHeaderEdit.TextValue = oYAxis.Header;
			// These enable states match what the click handlers set, so a tab that is shown again
			// looks the same as after a click.
			if(oDCAutoScaleBtn.Checked)
			{
				oDCMinValueEdit.Enabled = false;
				oDCMaxValueEdit.Enabled = false;
				oDCBaseEdit.Enabled = false;
			}
			else
			{
				oDCMinValueEdit.Enabled = true;
				oDCMaxValueEdit.Enabled = true;
				oDCBaseEdit.Enabled = true;
			}
			if(oDCAutoStepBtn.Checked)
			{
				oDCMinorStepEdit.Enabled = false;
				oDCMajorStepEdit.Enabled = false;
			}
			else
			{
				oDCMinorStepEdit.Enabled = true;
				oDCMajorStepEdit.Enabled = true;
			}
			if(Empty(oDCTitleEdit.TextValue))
				oCCTitleFontBtn.Enabled = false;
			else
				oCCTitleFontBtn.Enabled = true;
			if(Empty(oDCHeaderEdit.TextValue))
				oCCHeaderFontBtn.Enabled = false;
			else
				oCCHeaderFontBtn.Enabled = true;
			// From this point, user edits flow to the axis again.
			lStable = true;
		}

		/// <summary>
		/// Works the same way as HeaderFontBtn, but with the title font.
		/// </summary>
		public virtual void TitleFontBtn()
		{
			rpGraph oGraph = this.SampleGraph;
			rpGraphAxisY oYAxis = oGraph.oAxisYLeft;
			if(GWSetFont(this , oYAxis.oTitleFont))
			{
				RepaintSample();
			}
		}
	}

	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)] 
	public partial class rpLabelWizard : rpBaseWizard
	{
		/// <summary>
		/// Builds the designer and report for the given data dictionary and shows the wizard. It
		/// returns true only when Result equals 1 once Show returns.
		/// </summary>
		public virtual bool InitParams(string cDataDict)
		{
			cHelpTopic = "Label Report Wizard";
			this.Caption = rpLangString(4820);

			this.oDesigner = new rpDesigner(oParent);
			bool lRet;
			rpReport oRpRpt = oDesigner.oRpReport;
			oRpRpt.cDataDict = cDataDict;
			// Appends one new section built with the report and 7, then sets nSection to 1.
			VulcanRTFuncs.Functions.AAdd(oDesigner.Sections , new rpSection(oDesigner.oRpReport, 7, (object)null));
			oDesigner.nSection = 1;

			// The six tab pages are added in this order. ProduceReport later fetches them by page
			// index.
			oDCTabControl.AddTab(rpLangString(4828), new rpwTitleTab(this, new rpTitle2BMP()), 0);
			oDCTabControl.AddTab(rpLangString(4835), new rpwLabelTab(this), 0);
			oDCTabControl.AddTab(rpLangString(4829), new rpwDataSourceTab(this), 0);
			oDCTabControl.AddTab(rpLangString(4830), new rpwLabelFieldsTab(this), 0);
			oDCTabControl.AddTab(rpLangString(4831), new rpwSortingTab(this), 0);
			oDCTabControl.AddTab(rpLangString(4833), new rpwFilteringTab(this), 0);

			this.EnableControls();
			Show(5);
			lRet = (Result == 1);
			return (lRet);
		}

		/// <summary>
		/// Reads the section's field and variable arrays and their counts once and hands the same
		/// values to every tab's BuildReport. The pages run in index order 1, 0, 2, 4, 5, 3, so
		/// changing that sequence changes what each tab finds already built in the section.
		/// </summary>
		public override void ProduceReport()
		{
			rpReport oRpt = oDesigner.oRpReport;
			rpSection oSection = oDesigner.Section;
			__Array aFields , aVars;
			uint nFields , nVars;
			rpwBaseTab tabPage;
			aFields = oSection.Fields;
			nFields = ALen(aFields);
			aVars = oSection.Variables;
			nVars = ALen(aVars);

			tabPage = (rpwBaseTab)oDCTabControl.GetPageFromIndex(1);
			tabPage.BuildReport(oDesigner, oRpt, oSection, aFields, nFields, aVars, nVars);

			tabPage = (rpwBaseTab)oDCTabControl.GetPageFromIndex(0);
			tabPage.BuildReport(oDesigner, oRpt, oSection, aFields, nFields, aVars, nVars);

			tabPage = (rpwBaseTab)oDCTabControl.GetPageFromIndex(2);
			tabPage.BuildReport(oDesigner, oRpt, oSection, aFields, nFields, aVars, nVars);

			tabPage = (rpwBaseTab)oDCTabControl.GetPageFromIndex(4);
			tabPage.BuildReport(oDesigner, oRpt, oSection, aFields, nFields, aVars, nVars);

			tabPage = (rpwBaseTab)oDCTabControl.GetPageFromIndex(5);
			tabPage.BuildReport(oDesigner, oRpt, oSection, aFields, nFields, aVars, nVars);

			tabPage = (rpwBaseTab)oDCTabControl.GetPageFromIndex(3);
			tabPage.BuildReport(oDesigner, oRpt, oSection, aFields, nFields, aVars, nVars);

			// After building, the designer's SectionNo is set to the position AScan finds for this
			// section in its Sections array.
			oSection.SelectTool(99);
			var aSections = oDesigner.Sections;
			oDesigner.SectionNo = (int)AScan(aSections , oSection);

			// The designer is updated and its menus set up before it is shown and forced to paint.
			oDesigner.ReportUpdated();
			oDesigner.MenuInitialize();

			oDesigner.Show(1);
			oDesigner.ForcePaint();

			// Expressions are validated only after the whole report has been built and displayed.
			oRpt.ValidateExpressions();

			// oParent is cast to cMDIShell so the designer can become its active MDI child. The
			// cast throws if the parent is any other type.
			cMDIShell oShell = (cMDIShell)oParent;
			oShell.SetActiveMDIChild(oDesigner);
		}
	}
}
