/*
 * Lets the user pick a predefined label type, shows its layout, and then writes that layout into
 * the report section. PostInit loads the label names and a matching table of label data, fills the
 * list and shows the first row. OnListBoxSelect refreshes the edits from the row for the current
 * selection. BuildReport copies that row's paper and margins, plus the column geometry from the
 * edits, into the section and then resizes its bands. The list position is used as the row index
 * into aColInfo, so both must come from the same LoadLabelList call.
 */
using System.Runtime.InteropServices;
using Vulcan;
using CalvaVex.Classmate;
using CalvaVex.ReportPro3.Interface;

namespace CalvaVex.ReportPro3 {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class rpwLabelTab : rpwBaseTab {
		protected cComboBox oDCLabelNameList;
		protected cGroupBox oDCLabelInfoGroup;
		protected cRadioButton oCCLeft2RightBtn;
		protected cRadioButton oCCTop2BottomBtn;
		protected cTextControl oDCLabelsText;
		protected cMaskedEdit oDCColsPerRecEdit;
		protected cTextControl oDCColumnsText;
		protected cMaskedEdit oDCColsEdit;
		protected cTextControl oDCColWidthText;
		protected cMaskedEdit oDCWidthEdit;
		protected cTextControl oDCColHeightText;
		protected cMaskedEdit oDCHeightEdit;
		protected cTextControl oDCHGapText;
		protected cMaskedEdit oDCHGapEdit;
		protected cTextControl oDCVGapText;
		protected cMaskedEdit oDCVGapEdit;
		/// <summary>
		/// Label table from LoadLabelList, with one row per list entry. As read here, columns 0–3
		/// are the margins in inches (top, left, bottom, right, in aMargins order), and 4–7 are the
		/// width, height, horizontal gap and vertical gap in inches. Column 8 is the column count,
		/// 9–10 the paper width and length in inches, 11 the paper size code and 12 the landscape
		/// flag.
		/// </summary>
		protected __Array aColInfo;

		/// <summary>(oWizard): the label wizard's page of the label type (its columns, size and gaps).</summary>
		public rpwLabelTab(params __Usual[] args) : base(args) {
			// PostInit writes to all of these fields, so every control must exist before the call
			// at the end of the constructor.
			oDCLabelNameList = new cComboBox(_Ctl(100, 10, 10, 300, 150));
			oDCLabelInfoGroup = new cGroupBox(_Ctl(101, 10, 40, 500, 200));
			oCCTop2BottomBtn = new cRadioButton(new __Usual[] { this, 102, new cPoint(20, 60), new cDimension(230, 20), "", RADIO_GROUP_STYLE });
			oCCLeft2RightBtn = new cRadioButton(_Ctl(103, 260, 60, 230, 20));
			oDCLabelsText = new cTextControl(_Ctl(104, 20, 90, 150, 20));
			oDCColsPerRecEdit = new cMaskedEdit(_Ctl(105, 180, 90, 80, 20));
			oDCColumnsText = new cTextControl(_Ctl(106, 20, 115, 150, 20));
			oDCColsEdit = new cMaskedEdit(_Ctl(107, 180, 115, 80, 20));
			oDCColWidthText = new cTextControl(_Ctl(108, 20, 140, 150, 20));
			oDCWidthEdit = new cMaskedEdit(_Ctl(109, 180, 140, 80, 20));
			oDCColHeightText = new cTextControl(_Ctl(110, 20, 165, 150, 20));
			oDCHeightEdit = new cMaskedEdit(_Ctl(111, 180, 165, 80, 20));
			oDCHGapText = new cTextControl(_Ctl(112, 20, 190, 150, 20));
			oDCHGapEdit = new cMaskedEdit(_Ctl(113, 180, 190, 80, 20));
			oDCVGapText = new cTextControl(_Ctl(114, 20, 215, 150, 20));
			oDCVGapEdit = new cMaskedEdit(_Ctl(115, 180, 215, 80, 20));
			PostInit(oParent, __Usual._NIL);
		}
		public override cWindow PostInit(cWindow oParent, __Usual uExtra) {
			__Array aList = __Array.__ArrayNew(0);
			__Array aInfo = __Array.__ArrayNew(0);

			cHelpTopic = "Report Wizard - Label Tab";

			oCCTop2BottomBtn.Caption = PririZa.Functions.rpLangString(4750);
			oCCLeft2RightBtn.Caption = PririZa.Functions.rpLangString(4747);
			oDCLabelsText.Caption = PririZa.Functions.rpLangString(4689);
			oDCColumnsText.Caption = PririZa.Functions.rpLangString(4542);
			oDCColWidthText.Caption = PririZa.Functions.rpLangString(4927);
			oDCColHeightText.Caption = PririZa.Functions.rpLangString(4674);
			oDCHGapText.Caption = PririZa.Functions.rpLangString(4676);
			oDCVGapText.Caption = PririZa.Functions.rpLangString(4925);

			WelnoRix.Functions.LoadLabelList(aList, aInfo, false, false, false);

			oDCLabelNameList.FillUsing(aList);

			oDCLabelNameList.CurrentItemNo = 0;

			EnableControls();

			oCCTop2BottomBtn.Pressed = true;
			oCCLeft2RightBtn.Pressed = false;
			oDCColsPerRecEdit.Value = 1;
			// aInfo is stored in aColInfo before the length test, so later handlers see the table
			// even when it is empty. With no rows, the geometry edits are left unset.
			if (VulcanRTFuncs.Functions.ALen(aColInfo = aInfo) != 0) {
				oDCColsEdit.Value = aColInfo[0,8];
				oDCWidthEdit.Value = WelnoRix.Functions.Inches2User(aColInfo[0,4]);
				oDCHeightEdit.Value = WelnoRix.Functions.Inches2User(aColInfo[0,5]);
				oDCHGapEdit.Value = WelnoRix.Functions.Inches2User(aColInfo[0,6]);
				oDCVGapEdit.Value = WelnoRix.Functions.Inches2User(aColInfo[0,7]);
			}
			// These edits only display the chosen label's values. Being disabled, they change only
			// when another label is picked.
			oDCColsEdit.Enabled = false;
			oDCWidthEdit.Enabled = false;
			oDCHeightEdit.Enabled = false;
			oDCHGapEdit.Enabled = false;
			oDCVGapEdit.Enabled = false;

			return this;
		}
		public override void BuildReport(rpDesigner oDesigner, rpReport oReport, rpSection oSection, __Array aFlds, uint nFlds, __Array aVars, uint nVars) {
			// The +1 here and the -1 in each index cancel out, so the row used is the list's
			// current position.
			int i = oDCLabelNameList.CurrentItemNo + 1;

			oSection.nPaperSize = (int) aColInfo[i -1, 11];
			oSection.lLandscape = (bool) aColInfo[i -1, 12];

			// A custom paper size takes its dimensions from the label row (columns 9 and 10, in
			// inches), swapped when landscape. Any other size asks GetPaperSize for tenths of a
			// millimetre and converts them through user units to twips. The width call passes the
			// inverted landscape flag and the length call passes the flag itself.
			if (oSection.nPaperSize == (int) EnumKnownPapers.DMPAPER_USER) {
				if (oSection.lLandscape) {
					oSection.nPaperWidth = WelnoRix.Functions.Inches2TWIPS(aColInfo[i - 1, 10]);
					oSection.nPaperLength = WelnoRix.Functions.Inches2TWIPS(aColInfo[i - 1, 9]);
				}
				else {
					oSection.nPaperWidth =  WelnoRix.Functions.Inches2TWIPS(aColInfo[i - 1, 9]);
					oSection.nPaperLength = WelnoRix.Functions.Inches2TWIPS(aColInfo[i - 1, 10]);
				}
			}
			else {
				oSection.nPaperWidth = WelnoRix.Functions.User2TWIPS(WelnoRix.Functions.TenthsMM2User(
                   CalvaVex_Classmate_Gui.Functions.GetPaperSize(oSection.nPaperSize, !oSection.lLandscape)));

                oSection.nPaperLength = WelnoRix.Functions.User2TWIPS(WelnoRix.Functions.TenthsMM2User(
                    CalvaVex_Classmate_Gui.Functions.GetPaperSize(oSection.nPaperSize,oSection.lLandscape)));
			}

			oSection.aMargins[1] = WelnoRix.Functions.Inches2TWIPS(aColInfo[i - 1 ,1]);
            oSection.aMargins[0] = WelnoRix.Functions.Inches2TWIPS(aColInfo[i - 1, 0]);
            oSection.aMargins[3] = WelnoRix.Functions.Inches2TWIPS(aColInfo[i - 1, 3]);
            oSection.aMargins[2] = WelnoRix.Functions.Inches2TWIPS(aColInfo[i - 1, 2]);

			// The column geometry is read back from the edits rather than the row, converting user
			// units to twips. Columns per record comes from the one edit PostInit leaves enabled.
			oSection.cColLabelName = oDCLabelNameList.CurrentItem;
			oSection.nColCount = (uint) oDCColsEdit.Value;
			oSection.nColWidth = WelnoRix.Functions.User2TWIPS(oDCWidthEdit.Value);
			oSection.nColHeight = WelnoRix.Functions.User2TWIPS(oDCHeightEdit.Value);
			oSection.nColHGap = WelnoRix.Functions.User2TWIPS(oDCHGapEdit.Value);
			oSection.nColVGap = WelnoRix.Functions.User2TWIPS(oDCVGapEdit.Value);
			oSection.lColPrintAcross = oCCLeft2RightBtn.Pressed;

			oSection.nColsPerRec = (int)oDCColsPerRecEdit.Value;

			// Bands of type -1 and 1001 are collapsed to zero height. The type 500 band is fixed
			// to the section's total label height, converted to device Y units and back.
			rpBand oBand = oSection.GetForegroundBandFromType(-1);

			if (oBand != null)
				oBand.nBandHeight = 0;

			oBand = oSection.GetForegroundBandFromType(1001);

			if (oBand != null)
				oBand.nBandHeight = 0;

			oBand = oSection.GetForegroundBandFromType(500);

			if (oBand != null) {
				oBand.nBandHeight = WelnoRix.Functions.DeviceY2TWIPS(WelnoRix.Functions.TWIPS2DeviceY(oSection.TotalLabelHeight)); 
				oBand.lFixedSize = true;
			}
		}
		public override int OnListBoxSelect(cControlEvent oEvent) {
			int i = oDCLabelNameList.CurrentItemNo + 1;

			// Uses the same row lookup as BuildReport, converting each value from inches into the
			// current user unit.
			oDCColsEdit.Value = aColInfo[i -1, 8];
			oDCWidthEdit.Value = WelnoRix.Functions.Inches2User(aColInfo[i - 1, 4]);
			oDCHeightEdit.Value = WelnoRix.Functions.Inches2User(aColInfo[i -1 , 5]);
			oDCHGapEdit.Value = WelnoRix.Functions.Inches2User( aColInfo[i - 1, 6]);
			oDCVGapEdit.Value = WelnoRix.Functions.Inches2User( aColInfo[i - 1, 7]);

			return base.OnListBoxSelect(oEvent);
		}
	}
}
