/*
 * The report wizard's page for a report's title and description, with a picture beside them. The
 * constructor lays out the five controls and then calls PostInit. PostInit fills in the captions
 * and the default title text and shows the bitmap passed as the extra argument. When the wizard
 * builds the report, BuildReport copies whatever the user typed in the two edit fields into the
 * report's title and comments.
 */
namespace CalvaVex.ReportPro3
{
	using System.Runtime.InteropServices;
	using Vulcan;
	using CalvaVex.Classmate;
	using static VulcanRTFuncs.Functions;

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class rpwTitleTab : rpwBaseTab
	{
		/// <summary>
		/// Caption above the title edit. PostInit sets its text from the language table.
		/// </summary>
		protected cTextControl oDCTitleText;
		protected cSingleLineEdit oDCReportTitle;
		protected cTextControl oDCDescText;
		protected cMultiLineEdit oDCReportComment;
		protected cBitmapControl BitmapControl;

		/// <summary>(oWizard, oBitmap): the wizard's page of the report's title and description, its
		/// picture on the left.</summary>
		public rpwTitleTab(params __Usual[] args) : base(args)
		{
			// All controls must exist before PostInit runs, because PostInit writes to three of
			// them and to the bitmap control.
			BitmapControl = new cBitmapControl(_Ctl(100, 10, 10, 150, 300));
			oDCTitleText = new cTextControl(_Ctl(101, 170, 10, 340, 20));
			oDCReportTitle = new cSingleLineEdit(_Ctl(102, 170, 32, 340, 22));
			oDCDescText = new cTextControl(_Ctl(103, 170, 64, 340, 20));
			oDCReportComment = new cMultiLineEdit(_Ctl(104, 170, 86, 340, 200));
			PostInit(oParent, _Extra(args));
		}

		public override cWindow PostInit(cWindow oParent, __Usual uExtra)
		{
			cHelpTopic = "Report Wizard - Title Tab";

			// Multi language support
			oDCTitleText.Caption = PririZa.Functions.rpLangString(4782u);
			((cTextControl)oDCReportTitle).TextValue = PririZa.Functions.rpLangString(4824u);
			oDCDescText.Caption = PririZa.Functions.rpLangString(4780u);
			// The picture is set only when the extra argument holds an object. Otherwise the
			// bitmap control keeps no image.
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
			// Copies both edit fields as they stand. Neither an empty title nor an empty
			// description is rejected.
			oReport.cReportTitle = ((cTextControl)oDCReportTitle).TextValue;
			oReport.cReportComments = ((cTextControl)oDCReportComment).TextValue;
		}
	}
}
