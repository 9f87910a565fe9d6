/*
 * Edits a report section's paper size, orientation, paper bin and margins. PostInit fills the
 * controls from the section and from the printer's paper and bin lists, then sets lStable. The
 * click and list handlers keep the custom-size checkbox, the paper list and the width and length
 * edits consistent through GetPaperSize and EnableControls. Validate checks that the margins fit
 * the page, and BuildReport writes the values back to the section in twips. Sizes are shown in the
 * user's unit of measure.
 */
using System.Runtime.InteropServices;
using Vulcan;
using CalvaVex.Classmate;
using CalvaVex.ReportPro3.Interface;

namespace CalvaVex.ReportPro3 {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class rpwPageTab : rpwBaseTab {
		protected cGroupBox oDCPageSizeGroup;
		protected cComboBox oDCPaperSizes;
		protected cRadioButton oCCPortraitBtn;
		protected cRadioButton oCCLandscapeBtn;
		protected cCheckBox oDCCustomSizeBtn;
		protected cTextControl oDCPageWidthText;
		protected cMaskedEdit oDCPaperWidthEdit;
		protected cTextControl oDCPageLengthText;
		protected cMaskedEdit oDCPaperLengthEdit;
		protected cGroupBox oDCPaperSourceGroup;
		protected cComboBox oDCPaperSource;
		protected cGroupBox oDCMarginsGroup;
		protected cTextControl oDCLeftMarginText;
		protected cMaskedEdit oDCLeftMarginEdit;
		protected cTextControl oDCTopMarginText;
		protected cMaskedEdit oDCTopMarginEdit;
		protected cTextControl oDCRightMarginText;
		protected cMaskedEdit oDCRightMarginEdit;
		protected cTextControl oDCBottomMarginText;
		protected cMaskedEdit oDCBottomMarginEdit;

		/// <summary>
		/// Taken from the designer in PostInit; it supplies the paper and bin lists.
		/// </summary>
		protected rpPrinter oPrinter;
		/// <summary>
		/// Guard for OnControlClick. It is false until PostInit finishes and while a click is being
		/// handled, so a click arriving at those times skips the paper-size reaction.
		/// </summary>
		protected bool lStable;
		/// <summary>
		/// Printer paper table. Row n matches list item n, and columns 2 and 3 hold the width and
		/// length in tenths of a millimetre, as GetPaperSize reads them.
		/// </summary>
		protected __Array aPapers;

		/// <summary>(oWizard): the wizard's page of the paper (size, orientation, source) and margins.</summary>
		public rpwPageTab(params __Usual[] args) : base(args) {
			oDCPageSizeGroup = new cGroupBox(_Ctl(100, 10, 10, 250, 200));
			oDCPaperSizes = new cComboBox(_Ctl(101, 20, 30, 230, 150));
			oCCPortraitBtn = new cRadioButton(new __Usual[] { this, 102, new cPoint(20, 60), new cDimension(110, 20), "", RADIO_GROUP_STYLE });
			oCCLandscapeBtn = new cRadioButton(_Ctl(103, 140, 60, 110, 20));
			oDCCustomSizeBtn = new cCheckBox(_Ctl(104, 20, 90, 230, 20));
			oDCPageWidthText = new cTextControl(_Ctl(105, 20, 120, 110, 20));
			oDCPaperWidthEdit = new cMaskedEdit(_Ctl(106, 140, 120, 100, 20));
			oDCPageLengthText = new cTextControl(_Ctl(107, 20, 150, 110, 20));
			oDCPaperLengthEdit = new cMaskedEdit(_Ctl(108, 140, 150, 100, 20));
			oDCPaperSourceGroup = new cGroupBox(_Ctl(109, 10, 220, 250, 60));
			oDCPaperSource = new cComboBox(_Ctl(110, 20, 240, 230, 150));
			oDCMarginsGroup = new cGroupBox(_Ctl(111, 270, 10, 240, 150));
			oDCLeftMarginText = new cTextControl(_Ctl(112, 280, 30, 110, 20));
			oDCLeftMarginEdit = new cMaskedEdit(_Ctl(113, 400, 30, 100, 20));
			oDCTopMarginText = new cTextControl(_Ctl(114, 280, 60, 110, 20));
			oDCTopMarginEdit = new cMaskedEdit(_Ctl(115, 400, 60, 100, 20));
			oDCRightMarginText = new cTextControl(_Ctl(116, 280, 90, 110, 20));
			oDCRightMarginEdit = new cMaskedEdit(_Ctl(117, 400, 90, 100, 20));
			oDCBottomMarginText = new cTextControl(_Ctl(118, 280, 120, 110, 20));
			oDCBottomMarginEdit = new cMaskedEdit(_Ctl(119, 400, 120, 100, 20));
			PostInit(oParent, __Usual._NIL);
		}
		public override void EnableControls() {
			// A custom size means the dimensions are typed in, so the list is locked and the two
			// edits are opened. Otherwise the list drives the dimensions.
			if (oDCCustomSizeBtn.Checked) {
				oDCPaperSizes.Enabled = false;
				oDCPaperWidthEdit.Enabled = true;
				oDCPaperLengthEdit.Enabled = true;
			}
			else {
				oDCPaperSizes.Enabled = true;
				oDCPaperWidthEdit.Enabled = false;
				oDCPaperLengthEdit.Enabled = false;
			}
		}
		public override cWindow PostInit(cWindow oParent, __Usual uExtra) {
			rpSection oSection;
			rpDesigner oDesigner;
			__Array aBins;

			cHelpTopic = "Report Wizard - Page Layout";

			oDCPageSizeGroup.Caption = PririZa.Functions.rpLangString(4717) + " (" + WelnoRix.Functions.UnitOfMeasureCaption() + ")";
			oCCPortraitBtn.Caption = PririZa.Functions.rpLangString(4866);
			oCCLandscapeBtn.Caption = PririZa.Functions.rpLangString(4865);
			oDCCustomSizeBtn.Caption = PririZa.Functions.rpLangString(4559);
			oDCPageWidthText.Caption = PririZa.Functions.rpLangString(4927);
			oDCPageLengthText.Caption = PririZa.Functions.rpLangString(4694);
			oDCPaperSourceGroup.Caption = PririZa.Functions.rpLangString(4995);
			oDCMarginsGroup.Caption = PririZa.Functions.rpLangString(4698) + " (" + WelnoRix.Functions.UnitOfMeasureCaption() + ")";
			oDCLeftMarginText.Caption = PririZa.Functions.rpLangString(4690);
			oDCRightMarginText.Caption = PririZa.Functions.rpLangString(4783);
			oDCTopMarginText.Caption = PririZa.Functions.rpLangString(4903);
			oDCBottomMarginText.Caption = PririZa.Functions.rpLangString(4508);

			oSection = this.Section;
			oDesigner = this.Designer;

			oPrinter = oDesigner.Printer;

			// Margin slots are 0 top, 1 left, 2 bottom and 3 right, stored in twips.
			oDCLeftMarginEdit.Value = WelnoRix.Functions.TWIPS2User(oSection.aMargins[1]);
			oDCRightMarginEdit.Value = WelnoRix.Functions.TWIPS2User(oSection.aMargins[3]);
			oDCTopMarginEdit.Value = WelnoRix.Functions.TWIPS2User(oSection.aMargins[0]);
			oDCBottomMarginEdit.Value = WelnoRix.Functions.TWIPS2User(oSection.aMargins[2]);

			aPapers = oPrinter.GetPaperSizes();

			oDCPaperSizes.FillUsing(aPapers);
			// Selecting by value leaves no selection when the size is not listed. A standard size
			// then falls back to the first entry. A custom size stays unselected, so GetPaperSize
			// will not overwrite the stored dimensions.
			oDCPaperSizes.CurrentItemValue = oSection.nPaperSize;

			if ((oDCPaperSizes.CurrentItemNo < 0) && (oSection.nPaperSize != (int) EnumKnownPapers.DMPAPER_USER))
				oDCPaperSizes.CurrentItemNo = 0;

			aBins = oPrinter.GetPaperBins();
			oDCPaperSource.FillUsing(aBins);
			oDCPaperSource.CurrentItemValue = oSection.nPaperBin;

			// An unmatched bin falls back to the first listed bin.
			if (oDCPaperSource.CurrentItemNo < 0) 
				oDCPaperSource.CurrentItemNo = 0;

		    oCCPortraitBtn.Pressed = !oSection.lLandscape;
			oCCLandscapeBtn.Pressed = oSection.lLandscape;
			oDCCustomSizeBtn.Checked = oSection.nPaperSize == (int) EnumKnownPapers.DMPAPER_USER;
			// Width and length come from the section even for a standard size, so they show the
			// stored values until GetPaperSize runs.
			oDCPaperWidthEdit.Value = WelnoRix.Functions.TWIPS2User(oSection.nPaperWidth);
			oDCPaperLengthEdit.Value = WelnoRix.Functions.TWIPS2User(oSection.nPaperLength);

			EnableControls();

			lStable = true;

			return this;
		}
		public override void BuildReport(rpDesigner oDesigner, rpReport oReport, rpSection oSection, __Array aFlds, uint nFlds, __Array aVars, uint nVars) {

			if (oDCPaperSource.CurrentItemNo < 0) 
				oSection.nPaperBin = (int) EnumPaperBinCode.DMBIN_AUTO;
			else
				oSection.nPaperBin = (int)oDCPaperSource.CurrentItemValue;

			oSection.aMargins[1] = WelnoRix.Functions.User2TWIPS(oDCLeftMarginEdit.Value);
			oSection.aMargins[0] = WelnoRix.Functions.User2TWIPS(oDCTopMarginEdit.Value);
			oSection.aMargins[3] = WelnoRix.Functions.User2TWIPS(oDCRightMarginEdit.Value);
			oSection.aMargins[2] = WelnoRix.Functions.User2TWIPS(oDCBottomMarginEdit.Value);
			oSection.lLandscape = oCCLandscapeBtn.Pressed;
			// Width and length are written whether or not the size is custom.
			oSection.nPaperWidth = WelnoRix.Functions.User2TWIPS(oDCPaperWidthEdit.Value);
			oSection.nPaperLength = WelnoRix.Functions.User2TWIPS(oDCPaperLengthEdit.Value);
			
			if (oDCCustomSizeBtn.Checked)
				oSection.nPaperSize = (int) EnumKnownPapers.DMPAPER_USER;
			else
				oSection.nPaperSize = (int) oDCPaperSizes.CurrentItemValue;
		}
		public override unsafe bool Validate() {
			// Margin sums are compared in user units and may equal the page size but not exceed
			// it. With a width of 8.5, margins of 1 and 1 pass, while 5 and 4 (total 9) fail.
			// Width is checked first, so each call reports at most one error, bringing the page to
			// the front and focusing the left or top margin edit.
			if ((oDCLeftMarginEdit.Value + oDCRightMarginEdit.Value) > oDCPaperWidthEdit.Value) {
				this.ShowSelf();
				PririZa.Functions.ErrorMsg(this, PririZa.Functions.rpLangString(4203), PririZa.Functions.rpLangString(5002));
				oDCLeftMarginEdit.SetFocus();
				return false;
			}

			if ((oDCTopMarginEdit.Value + oDCBottomMarginEdit.Value) > oDCPaperLengthEdit.Value) {
				this.ShowSelf();
				PririZa.Functions.ErrorMsg(this, PririZa.Functions.rpLangString(4203), PririZa.Functions.rpLangString(5003));
				oDCTopMarginEdit.SetFocus();
				return false;
			}

			return true;
		}
		public virtual void GetPaperSize() {
			int i;
			bool lLand;

			// There is nothing to compute for a custom size or when no paper is selected, so the
			// edits keep their values.
			if (oDCCustomSizeBtn.Checked || (oDCPaperSizes.CurrentItemNo < 0))
				return;

			lLand = oCCLandscapeBtn.Pressed;
			i = oDCPaperSizes.CurrentItemNo + 1;
			// Landscape swaps the two columns. A row holding 2100 and 2970 gives a width of 2100
			// and a length of 2970 in portrait, and 2970 and 2100 in landscape, each converted to
			// user units.
			oDCPaperWidthEdit.Value = WelnoRix.Functions.TenthsMM2User((int)(lLand ? aPapers[i - 1, 3] : aPapers[i - 1, 2]));
			oDCPaperLengthEdit.Value = WelnoRix.Functions.TenthsMM2User((int)(lLand ? aPapers[i - 1, 2]: aPapers[i - 1, 3]));
		}
		public override int OnControlClick(cControlClickEvent oEvent) {
			cControl oControl = oEvent.Control;

			if (lStable) {
				lStable = false;

				// Changing orientation recomputes the width and length from the selected paper.
				if ((oControl == oCCLandscapeBtn) || (oControl == oCCPortraitBtn))
					GetPaperSize();

				else if (oControl == (cWindow)oDCCustomSizeBtn) {
					// Checking the box selects the DMPAPER_USER entry by value. Unchecking returns
					// to DMPAPER_LETTER and reloads its dimensions; the box is already unchecked
					// at that point, so GetPaperSize goes ahead.
					if (oDCCustomSizeBtn.Checked)
						oDCPaperSizes.CurrentItemValue = (int) EnumKnownPapers.DMPAPER_USER;
					else {
						oDCPaperSizes.CurrentItemValue = (int) EnumKnownPapers.DMPAPER_LETTER;
						GetPaperSize();
					}
					EnableControls();
				}

				lStable = true;
			}

			return base.OnControlClick(oEvent);
		}
		public override int OnListBoxSelect(cControlEvent oEvent) {
			cControl oControl = (cControl)(object) oEvent.Control;

			if (oControl == (cWindow)oDCPaperSizes) {
				// Choosing the custom entry checks the box, which makes GetPaperSize return early.
				// This handler never clears the box.
				if (oDCPaperSizes.CurrentItemValue == (int) EnumKnownPapers.DMPAPER_USER)
					oDCCustomSizeBtn.Checked = true;

				GetPaperSize();
				EnableControls();
			}

			return base.OnListBoxSelect(oEvent);
		}
	}
}
