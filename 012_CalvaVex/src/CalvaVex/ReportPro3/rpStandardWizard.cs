/*
 * Runs the standard report wizard: it creates a designer with one section, collects settings
 * through eight tabs, and then builds the report. InitParams sets the data dictionary, appends the
 * only section, adds the tabs in display order 0 to 7 and shows the wizard. ProduceReport passes
 * that section's fields and variables to each tab's BuildReport in a fixed order that differs from
 * the display order. It then selects the section in the designer and makes the designer the active
 * MDI child, so the wizard's parent must be a cMDIShell.
 */
using System;
using Vulcan;
using VulcanRTFuncs;
using CalvaVex.Classmate;

namespace CalvaVex.ReportPro3
{
    /****************************************************************************
    *   Class rpStandardWizard
    ****************************************************************************/
    public class rpStandardWizard : rpBaseWizard
    {
        /// <summary>(oShell): the standard report wizard; InitParams runs it.</summary>
        public rpStandardWizard(params __Usual[] args) : base(args)
        {
        }

        public virtual Boolean InitParams(String cDataDict)
        {
            cHelpTopic = "Standard Report Wizard";
            this.Caption = PririZa.Functions.rpLangString(4827);//Standard Report Wizard

            // A new designer is created for each run; every tab and ProduceReport work on this
            // designer's report.
            oDesigner = new rpDesigner(oParent);

            rpReport oReport = oDesigner.oRpReport;
            oReport.cDataDict = cDataDict;

            __Array aSections = oDesigner.Sections;
            // The wizard supports only this one section, and nSection is set to 1 to match its
            // 1-based position in Sections.
            rpSection oSection = new rpSection(oDesigner.oRpReport, 7, null);
            Functions.AAdd(aSections, oSection);
            oDesigner.nSection = 1;

            // Tab indices follow the order of these calls, which ProduceReport relies on: 0 title,
            // 1 data source, 2 columns, 3 sorting, 4 grouping, 5 filtering, 6 page setup, 7 style.
            oDCTabControl.AddTab(PririZa.Functions.rpLangString(4828), new rpwTitleTab(this, new rpTitle1BMP()), 0); //Title
            oDCTabControl.AddTab(PririZa.Functions.rpLangString(4829), new rpwDataSourceTab(this), 0); //DataSource
            oDCTabControl.AddTab(PririZa.Functions.rpLangString(4830), new rpwFieldsTab(this), 0); //Columns
            oDCTabControl.AddTab(PririZa.Functions.rpLangString(4831), new rpwSortingTab(this), 0); //Sorting
            oDCTabControl.AddTab(PririZa.Functions.rpLangString(4832), new rpwGroupingTab(this), 0); //Grouping
            oDCTabControl.AddTab(PririZa.Functions.rpLangString(4833), new rpwFilteringTab(this), 0); //Filtering
            oDCTabControl.AddTab(PririZa.Functions.rpLangString(4994), new rpwPageTab(this), 0); //Page Setup
            oDCTabControl.AddTab(PririZa.Functions.rpLangString(4834), new rpwStyleTab(this), 0); //Global Style

            EnableControls();
            Show(5);

            Boolean lReturn = this.Result == 1;
            return lReturn;
        }
        public override void ProduceReport()
        {
            rpReport oReport = oDesigner.oRpReport;
            rpSection oSection = oDesigner.Section;

            // Fields and variables are read once, along with their counts, and the same arrays go
            // to every tab.
            __Array aFields = oSection.Fields;
            __Array aFieldsEmpties;
            uint nSizeF = Functions.ALen(aFields);
            aFieldsEmpties = oSection.Variables;
            uint nSizeE = Functions.ALen(aFieldsEmpties);

            //All the tabs have:
            //Tab.BuildReport(oParam oDesigner, oParam oReport, oParam oSection, oParam aFields, oParam nSizeF, oParam aVariables, oParam nSizeE)
            rpwBaseTab oTab;
            
            // Build order: page setup, then title, data source, sorting, grouping and filtering,
            // then columns, and finally style.
            oTab = (rpwBaseTab)oDCTabControl.GetPageFromIndex(6);
            oTab.BuildReport(oDesigner, oReport, oSection, aFields, nSizeF, aFieldsEmpties, nSizeE);

            oTab = (rpwBaseTab)oDCTabControl.GetPageFromIndex(0);
            oTab.BuildReport(oDesigner, oReport, oSection, aFields, nSizeF, aFieldsEmpties, nSizeE);

            oTab = (rpwBaseTab)oDCTabControl.GetPageFromIndex(1);
            oTab.BuildReport(oDesigner, oReport, oSection, aFields, nSizeF, aFieldsEmpties, nSizeE);

            oTab = (rpwBaseTab)oDCTabControl.GetPageFromIndex(3);
            oTab.BuildReport(oDesigner, oReport, oSection, aFields, nSizeF, aFieldsEmpties, nSizeE);

            oTab = (rpwBaseTab)oDCTabControl.GetPageFromIndex(4);
            oTab.BuildReport(oDesigner, oReport, oSection, aFields, nSizeF, aFieldsEmpties, nSizeE);

            oTab = (rpwBaseTab)oDCTabControl.GetPageFromIndex(5);
            oTab.BuildReport(oDesigner, oReport, oSection, aFields, nSizeF, aFieldsEmpties, nSizeE);

            oTab = (rpwBaseTab)oDCTabControl.GetPageFromIndex(2);
            oTab.BuildReport(oDesigner, oReport, oSection, aFields, nSizeF, aFieldsEmpties, nSizeE);

            oTab = (rpwBaseTab)oDCTabControl.GetPageFromIndex(7);
            oTab.BuildReport(oDesigner, oReport, oSection, aFields, nSizeF, aFieldsEmpties, nSizeE);

            //Unselect the tool
            oSection.SelectTool(99);
            // AScan gives the section's 1-based position in Sections, or 0 if it is missing.
            oDesigner.SectionNo = (Int32)Functions.AScan(oDesigner.Sections, oSection);
            oDesigner.ReportUpdated();
            oDesigner.MenuInitialize(); //Initialize
            oDesigner.Show(1);
            oDesigner.ForcePaint();
            oReport.ValidateExpressions();

            // The cast requires the wizard's parent to be an MDI shell; any other parent makes it
            // throw.
            cMDIShell oShell = (cMDIShell)oParent;
            oShell.SetActiveMDIChild(oDesigner);
        }
    }
}
