using System.Runtime.InteropServices;
using Vulcan;

namespace CalvaVex.ReportPro3 {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class rpwLabelFieldsTab : rpwFieldsTab {
		/// <summary>(oWizard): the label wizard's page of the fields printed on each label.</summary>
		public rpwLabelFieldsTab(params __Usual[] args) : base(args) {
		}

		public override void BuildReport(rpDesigner oDesigner, rpReport oReport, rpSection oSection, __Array aFlds, uint nFlds, __Array aVars, uint nVars) {
			AddFieldsToReportForm(oDesigner, oReport, oSection, aFlds, nFlds, aVars, nVars, (rpwStyleTab) null);
		}
	}
}
