namespace CalvaVex.ReportPro3
{
	using System.Runtime.InteropServices;
	using Vulcan;
	using CalvaVex.Classmate;
	using static VulcanRTFuncs.Functions;

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class rpwTitleTab : rpwBaseTab
	{
		protected cTextControl oDCTitleText;
		protected cSingleLineEdit oDCReportTitle;
		protected cTextControl oDCDescText;
		protected cMultiLineEdit oDCReportComment;
		protected cBitmapControl BitmapControl;

		public override cWindow PostInit(cWindow oParent, __Usual uExtra)
		{
			cHelpTopic = "Report Wizard - Title Tab";

			// Multi language support
			oDCTitleText.Caption = PririZa.Functions.rpLangString(4782u);
			((cTextControl)oDCReportTitle).TextValue = PririZa.Functions.rpLangString(4824u);
			oDCDescText.Caption = PririZa.Functions.rpLangString(4780u);
			if (IsObject(uExtra))
			{
				BitmapControl.Bitmap = (cBitmap)__Usual.ToObject(uExtra);
			}
			return this;
		}

		public override void BuildReport(rpDesigner oDesigner, rpReport oReport,
			rpSection oSection, __Array aFlds, uint nFlds, __Array aVars,
			uint nVars)
		{
			oReport.cReportTitle = ((cTextControl)oDCReportTitle).TextValue;
			oReport.cReportComments = ((cTextControl)oDCReportComment).TextValue;
		}
	}
}
